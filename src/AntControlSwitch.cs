using UnityEngine;

/// <summary>
/// Keeps the player's controller and camera-follow components bound to one ant, and moves control
/// to the nearest other ant when that ant dies. It subscribes Switch to the current ant's
/// DeatAction, disables the ant's chain-following behavior, and re-runs the controller's Init so
/// input drives the new ant's components.
/// </summary>
public class AntControlSwitch : MonoBehaviour
{
    [SerializeField] private GameObject player;

    public AntEntity CurrentAnt;    
    private AntPlayerController _controller;
    private TransformCopyRotation _rot;
    private TransformCopyPosition _pos;

    public void Awake()
    {
        player.TryGetComponent(out _controller);
        player.TryGetComponent(out _rot);
        player.TryGetComponent(out _pos);

        // Requires CurrentAnt to be set in the inspector before Awake.
        CurrentAnt.DeatAction += Switch;

        if (CurrentAnt.GetComponent<AntAIFollowInChain>() is AntAIFollowInChain ai2 && ai2 != null)
        {
            ai2.enabled = false;
        }


        Init();
    }

    public void Init()
    {
        _controller.Ant = CurrentAnt;
        _controller.Init();
        if (CurrentAnt.GetComponent<AntAIFollowInChain>() is AntAIFollowInChain ai2 && ai2 != null)
        {
            ai2.enabled = false;
        }
    }

    private void Switch()
    {
        CurrentAnt.DeatAction -= Switch;
        // Runs inside the dying ant's Deat, before Destroy, so its Head can still be read.
        CurrentAnt = AntWorld.GetNearest(CurrentAnt.Head.position, (AntEntity a) => { return a != CurrentAnt; });

        // With no other ant left, control stays unassigned and no new subscription is made.
        if (CurrentAnt == null)
        {
            return;
        }

        CurrentAnt.DeatAction += Switch;

        _rot.origin = CurrentAnt.Head;
        _pos.origin = CurrentAnt.Head;
        _controller.playerDirect = CurrentAnt.Head;

        if (CurrentAnt.GetComponent<AntAIFollowInChain>() is AntAIFollowInChain ai2 && ai2 != null)
        {
            ai2.enabled = false;
        }

        Init();
    }

    private void OnDisable()
    {
        if (CurrentAnt != null)
        {
            // Clears every listener on the ant's death action, not only Switch.
            CurrentAnt.DeatAction = null;
        }
    }
}
