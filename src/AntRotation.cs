/*
 * Turns an ant's head body toward AimPoint by applying torque each physics step. It measures
 * distances from the aim point to two points 0.1 units either side of the head along its right
 * axis, and turns toward the nearer side.
 */
using UnityEngine;

public class AntRotation : MonoBehaviour
{
    [SerializeField] private float rorateForce;
    [SerializeField] private float ignorZone;
    [SerializeField] private float interpolation;
    [SerializeField] private GameObject head;
    [HideInInspector] public Vector2 AimPoint;
    [HideInInspector] public bool isMove;

    private Vector3 _forwardDGizmoFrom;
    private Vector3 _forwardDGizmoTo;
    private Transform _tr;
    private Rigidbody2D _rb;

    private void Awake()
    {
        head.TryGetComponent(out _tr);
        head.TryGetComponent(out _rb);
    }

    private void FixedUpdate()
    {
        Vector2 vR = _tr.position + _tr.right * 0.1f;
        Vector2 vL = _tr.position - _tr.right * 0.1f;
        // Torque size comes from a blend of the aim direction and the current up; the magnitude is
        // 1 at either extreme and smaller in between when the two directions differ.
        Vector2 rotForceVec = Vector2.Lerp(((Vector3)AimPoint - _tr.position).normalized, _tr.up, interpolation);
        _forwardDGizmoTo = _tr.position + _tr.up;
        _forwardDGizmoFrom = _tr.position + ((Vector3)AimPoint - _tr.position).normalized;
        float lengthR = (AimPoint - vR).magnitude;
        // A positive l means the left point is farther, so the aim lies to the right. For example,
        // an aim point directly right gives l≈0.2, so direc stays -1 and the torque turns the head
        // clockwise in 2D.
        float l = (AimPoint - vL).magnitude - lengthR;

        float direc = -1;

        // When the ant is not moving, differences within ignorZone are ignored so a standing ant
        // doesn't jitter.
        if (!isMove && Mathf.Abs(l) <= ignorZone)
            return;

        if(l < 0)
            direc = 1;

        _rb.AddTorque(direc * rotForceVec.magnitude / Time.fixedDeltaTime);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(_forwardDGizmoTo, _forwardDGizmoFrom);
    }
}
