/*
 * Spins the object each frame by RotationVector times Speed, scaled by frame time.
 */
using UnityEngine;

public class LoopRotation : MonoBehaviour
{
    public Vector3 RotationVector;
    public float Speed;

    void Update()
    {
        transform.Rotate(RotationVector * Speed * Time.deltaTime);
    }
}
