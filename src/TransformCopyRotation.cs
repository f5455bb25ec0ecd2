using UnityEngine;

/// <summary>
/// Copies origin's world rotation onto this transform every frame.
/// </summary>
public class TransformCopyRotation : MonoBehaviour
{
    public Transform origin;

    private void Update()
    {
        transform.rotation = origin.rotation;
    }
}
