/*
 * Drives the player's ant from keyboard and mouse. WASD keys, taken relative to playerDirect, set
 * the AntMove input, and the mouse world point sets AntRotation's aim. E grabs or drops an item,
 * and Q places a grab order for AI ants. Init must run after Ant is assigned, because Update uses
 * the move, rotation and grab components it fetches; AntControlSwitch calls it.
 */
using UnityEngine;

/// <summary>
/// Static key bindings read every frame, so changing them takes effect at once.
/// </summary>
public static class KeyCodeConfig
{
    public static KeyCode Forward = KeyCode.W;
    public static KeyCode Beck = KeyCode.S;
    public static KeyCode Left = KeyCode.A;
    public static KeyCode Right = KeyCode.D;
    public static KeyCode Interaction = KeyCode.E;
}

public class AntPlayerController : MonoBehaviour
{
    [SerializeField] private float radiusOrder;
    [SerializeField] private LayerMask layerOrderGrab;
    public Transform playerDirect;
    public AntEntity Ant;
    private AntMove _move;
    private AntRotation _rot;
    private AntGrabItem _grabItem;

    private void Awake()
    {
        // Clears any pending order in the shared static when this object wakes.
        AntAIDragResource.TaskGrab = null;
    }

    public void Init()
    {
        Ant.TryGetComponent(out _move);
        Ant.TryGetComponent(out _rot);
        Ant.TryGetComponent(out _grabItem);
    }

    private void Update()
    {
        _move.Input = GetInputMove();
        _rot.AimPoint = GetAimPoint();
        // Uses the same 0.1 squared threshold that AntMove applies to choose between moving and
        // braking.
        _rot.isMove = _move.Input.sqrMagnitude > 0.1f;

        if (Input.GetKeyDown(KeyCodeConfig.Interaction))
        {
            if (_grabItem.CurrentItem != null)
            {
                _grabItem.Drop();
            }
            else
            {
                GrabItem item = _grabItem.TryGrab();

                if (item != null)
                {
                    _grabItem.Grab(item);
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            OrderGrab();
        }
    }

    private void OrderGrab()
    {
        // Only one order may be pending; a new one waits until an AI ant consumes the current one.
        if (AntAIDragResource.TaskGrab != null)
            return;

        Collider2D col = Physics2D.OverlapCircle(Ant.Head.position, radiusOrder, layerOrderGrab);

        IGrabItemProvider provider = null;

        if (col == null || !col.TryGetComponent(out provider))
            return;

        AntAIDragResource.TaskGrab = provider;

        // Only the single nearest other ant is prompted; if it already carries an item, the order
        // stays pending until some other AntAI re-selects.
        AntEntity ant = AntWorld.GetNearest(Ant.Head.position, (AntEntity a) => { return a != Ant; });

        if (ant != null
            && ant.TryGetComponent(out AntAI ai)
            && ant.TryGetComponent(out AntGrabItem gr)
            && gr.CurrentItem == null)
        {
            ai.UpdateCurentBehavior();
        }
    }

    private Vector2 GetInputMove()
    {
        Vector2 result = new Vector2();
        if (Input.GetKey(KeyCodeConfig.Forward))
        {
            result.y += 1;
        }
        if (Input.GetKey(KeyCodeConfig.Beck))
        {
            result.y -= 1;
        }
        if (Input.GetKey(KeyCodeConfig.Right))
        {
            result.x += 1;
        }
        if (Input.GetKey(KeyCodeConfig.Left))
        {
            result.x -= 1;
        }

        // Opposite keys cancel, so W+S gives y=0; diagonals are not normalized here, but AntMove
        // normalizes Input.
        return (playerDirect.up * result.y + playerDirect.right * result.x);
    }

    private Vector2 GetAimPoint()
    {
        // Uses the main camera, and the z coordinate is dropped by the conversion to Vector2.
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }
}
