using UnityEngine;

/// <summary>
/// A source of items to carry, such as a resource pile; GetItem may return null when it is used up.
/// </summary>
public interface IGrabItemProvider
{
    Vector3 Pos { get; }
    bool IsLive { get; }

    GrabItem GetItem();
}
