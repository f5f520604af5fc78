/*
 * Copies Target's world position and rotation in LateUpdate; without a Target it stays put.
 */
using UnityEngine;

public class TranformCopyPath : MonoBehaviour
{
    public Transform Target;

    void LateUpdate()
    {
        if (Target != null)
        {
            transform.position = Target.position;
            transform.rotation = Target.rotation;
        }
    }
}
