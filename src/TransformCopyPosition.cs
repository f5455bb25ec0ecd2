using UnityEngine;

/// <summary>
/// Copies origin's world position onto this transform every frame.
/// </summary>
public class TransformCopyPosition : MonoBehaviour
{
    public Transform origin;

    private void Update()
    {
        transform.position = origin.position;
    }
}
