/*
 * Lets an ant pick up, carry and put down one GrabItem. TryGrab probes a circle offset from the
 * head and asks a provider on the hit collider for an item. Grab parents that item under the
 * inventory transform and replaces any item already held. Drop places the item back at the probe
 * point and returns it to its former parent.
 */
using UnityEngine;
using UnityEngine.Events;

public class AntGrabItem : MonoBehaviour
{
    [SerializeField] private Vector3 offset;
    [SerializeField] private float radius;
    [SerializeField] private Transform inventoryContant;
    [SerializeField] private LayerMask layer;
    [SerializeField] private UnityEvent grab;
    [SerializeField] private UnityEvent drop;

    public GrabItem CurrentItem;

    private Transform _hand;

    private void Awake()
    {
        _hand = GetComponent<AntEntity>().Head;
    }

    public GrabItem TryGrab()
    {
        // The offset is in the head's local axes; for example, offset (0,1,0) probes one unit
        // along the head's up.
        Vector3 localPos = _hand.right * offset.x + _hand.up * offset.y + _hand.forward * offset.z;
        // Only the first collider on the layer mask inside the circle is checked; if it has no
        // provider, nothing is returned even if other colliders have one.
        Collider2D hit = Physics2D.OverlapCircle(_hand.position + localPos, radius, layer);
        IGrabItemProvider sorce;

        if (hit == null || !hit.TryGetComponent(out sorce))
        {
            return null;
        }

        // GetItem may create a new item on each call, as ResurceItems does.
        return sorce.GetItem();
    }

    public void Drop()
    {
        if (CurrentItem != null)
        {
            Vector3 localPos = _hand.right * offset.x + _hand.up * offset.y + _hand.forward * offset.z;
            CurrentItem.transform.position = _hand.position + localPos;
            CurrentItem.Dorp();
            CurrentItem = null;
        }

        // The drop event fires even when nothing was held.
        drop?.Invoke();
    }

    public void Grab(GrabItem item)
    {
        if(item == null)
        {
            return;
        }

        // The new item is parented before the old one is dropped, so Drop acts only on the
        // previous CurrentItem.
        item.transform.SetParent(inventoryContant);
        item.transform.localPosition = Vector3.zero;

        if (CurrentItem != null)
        {
            Drop();
        }

        item.Grab();
        CurrentItem = item;
        grab?.Invoke();
    }

    private void OnDrawGizmos()
    {
        if (_hand == null)
            return;
        Gizmos.color = Color.yellow;
        Vector3 localPos = _hand.right * offset.x + _hand.up * offset.y + _hand.forward * offset.z;
        Gizmos.DrawWireSphere(_hand.position + localPos, radius);
    }
}
