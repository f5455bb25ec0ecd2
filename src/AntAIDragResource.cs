/*
 * Drives an ant to fetch one item from a grab-item provider and carry it to the anthill. A shared
 * static TaskGrab holds the pending order. Begin takes that order, clears it, and starts a small
 * state machine in Update that moves toward the resource, retries grabbing every half second, then
 * heads for the anthill and drops the item there. A RouteAdjustment coroutine re-aims movement
 * every 0.5 s and gives up if the target disappears. Failure and completion both set Priority to
 * -1 and raise Break, so AntAI picks another behavior.
 */
using System.Collections;
using UnityEngine;

public class AntAIDragResource : MonoBehaviour, IAntBehavior
{
    [SerializeField] private Transform anthill;
    [SerializeField] private float minDistanceToRes;
    [SerializeField] private float minDistanceToAnthill;

    /// <summary>
    /// Static and shared by every ant, so only one order exists at a time; the first ant whose
    /// Begin runs consumes it by setting it back to null.
    /// </summary>
    public static IGrabItemProvider TaskGrab;

    public int Priority { get; private set; }
    public bool IsActive { get; private set; }

    public event System.Action Break;

    private AntGrabItem _grabItem;
    private AntEntity _entity;
    private AntMove _move;
    private AntRotation _rot;
    private Vector3 _posTask;
    /// <summary>
    /// _statesTarget is the wanted state and _statesCurrent the one whose entry work has already
    /// run; Update runs a state's entry steps once, when the two differ.
    /// </summary>
    private States _statesTarget;
    private States _statesCurrent;
    private IGrabItemProvider _target;

    private enum States
    {
        None,
        MoveToRes,
        TryGrabres,
        MoveToAntHill
    }

    private void OnEnable()
    {
        // Any enable of this component clears a pending order for all ants.
        TaskGrab = null;
    }

    private void Awake()
    {
        TryGetComponent(out _grabItem);
        TryGetComponent(out _entity);
        TryGetComponent(out _move);
        TryGetComponent(out _rot);
    }

    private void Update()
    {
        if (!IsActive)
            return;

        if(_statesTarget == States.MoveToRes && _statesCurrent != States.MoveToRes)
        {
            Debug.Log("States = Move To Res: " + name);
            _statesCurrent = States.MoveToRes;
            // Input is set once on entry, as the vector from the head to the position stored at
            // Begin; RouteAdjustment refreshes it later.
            _move.Input = _posTask - _entity.Head.position;
            _rot.isMove = true;
        }

        if (_statesTarget == States.MoveToRes)
        {
            // minDistanceToRes is compared with a squared distance, so a value of 4 means within 2
            // units.
            if (( _entity.Head.position - _posTask).sqrMagnitude < minDistanceToRes)
            {
                _statesTarget = States.TryGrabres;
            }
        }

        if (_statesTarget == States.TryGrabres && _statesCurrent != States.TryGrabres)
        {
            Debug.Log("States = Try Grabres: " + name);
            _statesCurrent = States.TryGrabres;
            _move.Input = _posTask - _entity.Head.position;
            _rot.isMove = true;
            // The grab loop runs as a coroutine, and Update won't start it again because
            // _statesCurrent now matches.
            StartCoroutine(TryGrabres());
        }

        if (_statesTarget == States.MoveToAntHill && _statesCurrent != States.MoveToAntHill)
        {
            Debug.Log("States = Move To Ant Hill: " + name);
            _statesCurrent = States.MoveToAntHill;
            _move.Input = (anthill.position - _entity.Head.position);
            _rot.isMove = true;
        }

        if (_statesTarget == States.MoveToAntHill)
        {
            // Uses the same squared comparison as above. On arrival the ant drops the item, sets
            // priority to -1 and raises Break; AntAI then re-selects and calls Stop on this
            // still-active behavior.
            if ((anthill.position - _entity.Head.position).sqrMagnitude < minDistanceToAnthill)
            {
                Priority = -1;
                _statesTarget = States.None;
                _grabItem.Drop();
                Break?.Invoke();
            }
        }
    }

    private IEnumerator TryGrabres()
    {
        while (true)
        {
            // A missing grab component ends the behavior.
            if(_grabItem == null)
            {
                Priority = -1;
                Break?.Invoke();
                yield break;
            }

            // Each attempt probes the circle in front of the head for a provider; a null result
            // retries after 0.5 s.
            GrabItem item = _grabItem.TryGrab();

            if (item != null)
            {
                _grabItem.Grab(item);
                _statesTarget = States.MoveToAntHill;
                Debug.Log("TryGrabres: " + name + ", item: " + item.name);
                yield break;
            }

            Debug.Log("TryGrabres: FAIL " + name);

            yield return new WaitForSeconds(0.5f);
        }
    }

    private IEnumerator RouteAdjustment()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            // While carrying, the direction is refreshed toward the anthill's current position.
            if (_statesTarget == States.MoveToAntHill)
            {
                _move.Input = (anthill.position - _entity.Head.position);
                _rot.isMove = true;
                continue;
            }

            if (_statesTarget == States.MoveToRes)
            {
                // Ends the behavior if there is no provider or it reports not live, for example
                // after ResurceItems is disabled.
                if(_target == null || !_target.IsLive)
                {
                    Priority = -1;
                    Break?.Invoke();
                    yield break;
                }

                // Aims at the provider's live position, while Update's arrival check still uses
                // the position stored at Begin.
                _move.Input = (_target.Pos - _entity.Head.position);
                _rot.isMove = true;
                continue;
            }
               
            // Any other state, None or TryGrabres, ends the loop, and it is not restarted until
            // the next Begin.
            break;
        }
    }

    public void Begin()
    {
        Debug.Log("Begin " + name);
        // Without an order the behavior fails immediately, before IsActive is set.
        if (TaskGrab == null)
        {
            Priority = -1;
            Break?.Invoke();
            Debug.Log("TaskGrab == null");
            return;
        }

        IsActive = true;
        _posTask = TaskGrab.Pos;
        _statesTarget = States.MoveToRes;
        _statesCurrent = States.None;
        _target = TaskGrab;
        TaskGrab = null;

        // Leaves any follow chain by clearing its own target and follower links.
        _entity.SetTarget(null);
        _entity.Follower = null;

        StartCoroutine(RouteAdjustment());
    }

    public void Stop()
    {
        Debug.Log("Stop " + name);
        Priority = -1;
        IsActive = false;
        _statesTarget = States.None;
        // Drop also fires the drop event even when nothing is carried.
        _grabItem.Drop();

        StopAllCoroutines();
    }

    public void UpdatePriority()
    {
        Debug.Log("UpdatePriority " + name);
        // Priority resets to -1 only when nothing is carried. It becomes 3 only when an order is
        // pending and the state machine is idle; while carrying with no order, it keeps its
        // previous value.
        if(_grabItem.CurrentItem == null)
        {
            Priority = -1;
        }

        if (TaskGrab == null)
            return;

        if (_statesTarget != States.None)
            return;

        Priority = 3;
    }
}
