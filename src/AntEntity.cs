using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One ant in the colony: registers itself with AntWorld while enabled, links to the ant it follows
/// (Target) and the ant behind it (Follower), and dies via Deat.
/// </summary>
public class AntEntity : MonoBehaviour
{
    [SerializeField] private UnityEvent deat;
    [SerializeField] private GameObject blood;
    [SerializeField] private Transform[] v;
    public System.Action DeatAction;
    public Transform Head;
    public Transform End;
    public AntEntity Follower;
    public AntEntity Target { get; private set; }

    public bool IsPlayer;
    public bool IsFollowMe;
    public bool IsOnGraund;

    private bool _isDead;

    private void OnEnable()
    {
        AntWorld.AddAnt(this);
    }
    private void OnDisable()
    {
        AntWorld.RemoveAnt(this);
    }

    public void SetTarget(AntEntity target)
    {
        Debug.Log("SetTarget: name: " + name + ", target: " + target?.name);
        Target = target;
    }

    /// <summary>
    /// Both death callbacks run before the object is destroyed, so listeners can still read Head
    /// and other fields. Only the first call counts, though Destroy leaves the ant until the
    /// frame's end.
    /// </summary>
    public void Deat()
    {
        if (_isDead)
            return;
        _isDead = true;

        deat?.Invoke();
        DeatAction?.Invoke();
        blood.transform.position = Head.position;
        blood.transform.eulerAngles = new Vector3(0, UnityEngine.Random.Range(0, 365), 0);
        blood.SetActive(true);
        // Unparented before Destroy so the blood and the reparented parts outlive the ant.
        blood.transform.SetParent(null);
        for (int i = 0; i < v.Length; i++)
        {
            v[i].SetParent(blood.transform);
        }
        Destroy(gameObject);
    }
}
