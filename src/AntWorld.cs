using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Static registry of enabled ants, filled by AntEntity's OnEnable and OnDisable and used to find
/// the nearest ant that matches a condition.
/// </summary>
public static class AntWorld
{
    private static List<AntEntity> _ants = new List<AntEntity>();

    public static void AddAnt(AntEntity ant)
    {
        _ants.Add(ant);
    }

    public static void RemoveAnt(AntEntity ant)
    {
        _ants.Remove(ant);
    }

    /// <summary>
    /// Returns the closest ant that satisfies condition, or null if none match. The first pass
    /// finds any match as a starting point; the second compares every match by Head distance and
    /// keeps the earlier one on ties.
    /// </summary>
    public static AntEntity GetNearest(Vector3 pos, SearchByCondition condition)
    {
        if (_ants.Count <= 0)
            return null;

        AntEntity nearest = null;
        for (int i = 0; i < _ants.Count; i++)
        {
            if (condition(_ants[i]))
            {
                nearest = _ants[i];
                break;
            }
        }

        if (nearest == null)
        {
            return null;
        }

        // Uses true 3D distance, including z.
        float m = (pos - nearest.Head.position).magnitude;

        for (int i = 0; i < _ants.Count; i++)
        {
            if (condition(_ants[i]))
            {
                float m2 = (pos - _ants[i].Head.position).magnitude;

                if (m2 < m)
                {
                    nearest = _ants[i];
                    m = m2;
                }
            }
        }

        return nearest;
    }
}
