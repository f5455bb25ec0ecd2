using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An item an ant can carry. Grabbing disables its collider so probes and physics skip it; dropping
/// re-enables the collider and returns the item to the parent it had at Awake.
/// </summary>
public class GrabItem : MonoBehaviour
{
    [SerializeField] private UnityEvent grab;
    [SerializeField] private UnityEvent drop;

    private Transform _content;
    private Collider2D _collider;

    private void Awake()
    {
        // The parent is captured once; an item instantiated at the scene root gets null here.
        _content = transform.parent;
        TryGetComponent(out _collider);
    }

    public void Grab()
    {
        _collider.enabled = false;
        grab?.Invoke();
    }

    public void Dorp()
    {
        _collider.enabled = true;
        transform.SetParent(_content);
        drop?.Invoke();
    }
}
