/*
 * Procedural leg stepping for FastIK: keeps the IK target planted until the desired foot point
 * drifts beyond maxDistance, then slides the target toward that point each physics step until it
 * is within finalDistance. A partner leg blocks stepping while it is stepping itself, so paired
 * legs alternate.
 */
using DitzelGames.FastIK;
using UnityEngine;

public class LegStep : MonoBehaviour
{
    [SerializeField] private LegStep blockLeg;
    [SerializeField] private FastIKFabric end;
    [SerializeField] private Transform point;
    [SerializeField] private float maxDistance;
    [SerializeField] private float finalDistance;
    [SerializeField] private float interpolation;

    public bool IsSteping;

    private Vector3 lastPoint;
    private Transform _target;

    private void Awake()
    {
        _target = end.Target;
        _target.position = lastPoint = point.position;
    }

    private void FixedUpdate()
    {
        Vector3 vectorDist;

        // Both legs check each other's flag, so a new step starts only when neither leg is
        // stepping.
        if (!blockLeg.IsSteping && !IsSteping)
        {
            vectorDist = lastPoint - point.position;
            if (vectorDist.magnitude > maxDistance)
            {
                IsSteping = true;
            }
        }

        if (IsSteping)
        {
            // Lerps by interpolation each step; for example, 0.5 halves the gap on every
            // FixedUpdate.
            _target.position = lastPoint = vectorDist = Vector3.Lerp(lastPoint, point.position, interpolation);
        }

        if (IsSteping)
        {
            vectorDist = lastPoint - point.position;
            if (vectorDist.magnitude <= finalDistance)
            {
                IsSteping = false;
            }
        }
    }
}
