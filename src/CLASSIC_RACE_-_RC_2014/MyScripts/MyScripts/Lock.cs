/*
 * Shows the lock only when its parent's numeric name exceeds UserData.UnlockedLevel.
 */
using UnityEngine;

public class Lock : MonoBehaviour
{
    void Awake()
    {
        int levelIndex = System.Convert.ToInt32(transform.parent.name);
        
        gameObject.SetActive(levelIndex > UserData.UnlockedLevel);
    }
}
