using System.Collections;
using UnityEngine;

// Background prop that Reset puts back where it started.
public class copter : MonoBehaviour
{
    Vector3 init_pos;

    void Awake()
    {
        init_pos = transform.localPosition;
    }

    public IEnumerator Reset(float delay)
    {
        yield return new WaitForSeconds(delay);
        transform.localPosition = init_pos;
    }
}
