/*
 * A resource pile that hands out up to value item copies, one per GetItem call, and updates its
 * sprite to show how much is left. It reports IsLive while enabled, which the drag behavior checks
 * to abandon a pile that is gone.
 */
using UnityEngine;

public class ResurceItems : MonoBehaviour, IGrabItemProvider
{
    [SerializeField] private GrabItem refItem;
    [SerializeField] private int value;
    [SerializeField] private Sprite[] sprites;
    [SerializeField] private SpriteRenderer view;

    private int _curentValue;
    private int _maxValue;

    public bool IsLive { get; private set; }

    public Vector3 Pos
    {
        get
        {
            if(transform != null)
            {
                return transform.position;
            }
            else
            {
                IsLive = false;
                return Vector3.zero;
            }
        }
    }

    private void OnEnable()
    {
        IsLive = true;
    }

    private void OnDisable()
    {
        IsLive = false;
    }

    private void Awake()
    {
        _maxValue = _curentValue = value;
    }

    public GrabItem GetItem()
    {
        // Once the pile is empty, the next request destroys it and returns null.
        if(_curentValue <= 0)
        {
            Destroy(gameObject);
            return null;
        }

        _curentValue--;

        if (_curentValue == 0)
        {
            view.sprite = null;
            view.enabled = false;
        }
        else
        {
            // The sprite index is total sprites minus remaining; for example, 4 sprites with 3
            // left shows sprites[1]. The check skips indices outside the array.
            if((sprites.Length - _curentValue) >= 0 && sprites.Length > (sprites.Length - _curentValue))
            {
                view.sprite = sprites[sprites.Length - _curentValue];
            }
        }

        // Each call creates a new instance of the template item.
        return Instantiate(refItem);
    }
}
