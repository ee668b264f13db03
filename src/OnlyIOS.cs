/*
 * A component whose OnEnable is empty, so enabling it has no effect.
 */
using UnityEngine;

public class OnlyIOS : MonoBehaviour
{

    void OnEnable()
    {

    }
}
