using System.Collections;
using UnityEngine;

/// <summary>
/// Simple camera shake
/// </summary>
public class CamShake : MonoBehaviour
{
    public float Delta;
    public float Speed;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Shake());
    }

    IEnumerator Shake()
    {
        while (true)
        {
            //We animate the camera from one position to the other, and vice versa, this is the shake.
            float tParam = Time.deltaTime * Speed;
            // The target is fixed per leg while Lerp restarts from the current position, so each
            // leg eases out.
            Vector3 to = transform.position + Vector3.up * Delta;
            // A leg lasts about 1 / Speed seconds, half a second each way at Speed 2. At Speed 0
            // the first leg never ends.
            while (tParam <= 1)
            {
                transform.position = Vector3.Lerp(transform.position, to, tParam);
                tParam += Time.deltaTime * Speed;
                yield return null;
            }

            tParam = Time.deltaTime * Speed;
            // The down target is measured from where the up leg stopped.
            to = transform.position - Vector3.up * Delta;
            while (tParam <= 1)
            {
                transform.position = Vector3.Lerp(transform.position, to, tParam);
                tParam += Time.deltaTime * Speed;
                yield return null;
            }
            yield return null;
        }
    }
}
