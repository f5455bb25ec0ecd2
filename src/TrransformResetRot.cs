/*
 * Each physics step multiplies the target's local Euler angles by resetMask per axis; a 0
 * component zeroes that axis.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrransformResetRot : MonoBehaviour
{
    [SerializeField]
    private Transform reset;
    [SerializeField]
    private Vector3 resetMask = Vector3.one;

    private void FixedUpdate()
    {
        var rot = reset.localEulerAngles;
        rot.x *= resetMask.x;
        rot.y *= resetMask.y;
        rot.z *= resetMask.z;

        reset.localEulerAngles = rot;
    }
}
