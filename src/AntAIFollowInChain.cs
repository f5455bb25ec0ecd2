/*
 * Makes an ant join and follow a chain of ants. UpdatePriority finds the nearest ant with
 * IsFollowMe and walks its Follower links to the chain's tail. Begin links this ant behind that
 * tail through SetTarget and Follower. Update steers the head toward the target's End while it is
 * farther than maxDistance, and always aims at it. Stop unlinks the ant and joins its neighbors so
 * the chain stays connected.
 */
using System;
using UnityEngine;

public class AntAIFollowInChain : MonoBehaviour, IAntBehavior
{
    [SerializeField] private float maxDistance;
    [SerializeField] private float hearingRange;

    private AntMove _move;
    private AntRotation _rot;
    private AntEntity _entity;
    /// <summary>
    /// Candidate tail, found by UpdatePriority and consumed by Begin; null means there is no chain
    /// to join.
    /// </summary>
    private AntEntity _entityTargetBuffer;

    public int Priority { get; private set; }
    public bool IsActive { get; private set; }

    public event System.Action Break;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        Debug.Log("Init " + name);
        this.TryGetComponent(out _entity);
        this.TryGetComponent(out _move);
        this.TryGetComponent(out _rot);
    }

    private void Update()
    {
        // Losing the target ends the behavior through Break; this check only runs while IsActive.
        if (IsActive && (!enabled || _entity.Target == null))
        {
            IsActive = false;
            Break?.Invoke();
            return;
        }

        if (!IsActive || !enabled || _entity.Target == null)
            return;

        // Distance to the target's End uses the full magnitude, unlike the squared checks
        // elsewhere; inside maxDistance the ant stops but keeps aiming.
        if ((_entity.Target.End.position - _entity.Head.position).magnitude >= maxDistance)
        {
            _move.Input = (_entity.Target.End.position - _entity.Head.position);
            _rot.isMove = true;
        }
        else
        {
            _move.Input = Vector2.zero;
            _rot.isMove = false;
        }

        _rot.AimPoint = _entity.Target.End.position;

    }

    private void OnDrawGizmos()
    {
        if (!enabled || _entity == null || _entity.Target == null)
            return;

        Gizmos.color = new Color(0, 1, 1, 0.2f);
        Gizmos.DrawLine(_entity.Head.position, _entity.Target.End.position);
    }

    public void Begin()
    {
        Debug.Log("Begin " + name);
        IsActive = true;

        // IsActive is already true here, so a failed Begin still leaves it active until Stop.
        if (_entityTargetBuffer == null)
        {
            Priority = -1;
            Break?.Invoke();
            return;
        }

        // The tail may have gained a follower since UpdatePriority, so the walk is repeated below.
        if (_entityTargetBuffer.Follower == null)
        {
            _entity.SetTarget(_entityTargetBuffer);
            _entityTargetBuffer.Follower = _entity;
            return;
        }

        // The walk is capped at 100 hops so a cycle in Follower links cannot loop forever; if it
        // still hasn't reached a tail, the join fails.
        int i = 100;
        while (_entityTargetBuffer.Follower != null && i > 0)
        {
            i--;
            _entityTargetBuffer = _entityTargetBuffer.Follower;
        }

        if (_entityTargetBuffer.Follower != null)
        {
            Priority = -1;
            Break?.Invoke();
            return;
        }

        _entity.SetTarget(_entityTargetBuffer);
        _entityTargetBuffer.Follower = _entity;
    }

    public void Stop()
    {
        Debug.Log("Stop " + name);
        IsActive = false;
        Priority = -1;

        // Splices this ant out of the chain: the ant ahead takes this ant's follower, and that
        // follower retargets to the ant ahead. For example, A→B→C becomes A→C when B stops.
        if (_entity.Target != null && _entity.Target.Follower == _entity)
        {
            _entity.Target.Follower = _entity.Follower;
        }

        if (_entity.Follower != null)
        {
            _entity.Follower.SetTarget(_entity.Target);
        }

        _entity.SetTarget(null);
        _entity.Follower = null;
        _entityTargetBuffer = null;
    }

    public void UpdatePriority()
    {
        Debug.Log("UpdatePriority " + name);
        Priority = -1;
        // Returns the nearest qualifying ant, which can be this ant itself if its own IsFollowMe
        // is set.
        _entityTargetBuffer = AntWorld.GetNearest(_entity.Head.position, (AntEntity a) => { return a.IsFollowMe; });

        if (_entityTargetBuffer == null)
        {
            Debug.Log("buffer == null");
            return;
        }


        int i = 100;
        while (_entityTargetBuffer.Follower != null && i > 0)
        {
            i--;
            _entityTargetBuffer = _entityTargetBuffer.Follower;
        }

        // Priority becomes 1 only when a free tail is found within 100 hops; otherwise the buffer
        // is cleared.
        if (_entityTargetBuffer.Follower == null)
        {
            Priority = 1;
            return;
        }

        _entityTargetBuffer = null;
    }
}
