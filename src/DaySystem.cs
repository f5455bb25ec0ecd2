/*
 * Shows the day objects and hides the night objects, or the reverse, depending on isDay. The whole
 * state is applied again every frame, so a change to isDay from anywhere appears by the next
 * frame. Each group contributes only its direct children.
 */
using System.Collections.Generic;
using UnityEngine;

public class DaySystem : MonoBehaviour
{

    [Header("Текущее время")]
    public bool isDay = true;
    
    [Header("Дневные объекты")] 
    public List<GameObject> dayObjects = new List<GameObject>();
    public List<GameObject> dayObjectGroups = new List<GameObject>();
    
    [Header("Ночные объекты")]
    public List<GameObject> nightObjects = new List<GameObject>();
    public List<GameObject> nightObjectGroups = new List<GameObject>();
    
    void Start()
    {
        UpdateVisibility();
    }
    
    void Update()
    {
        UpdateVisibility();
    }

    /// <summary>
    /// Night lists are applied after day lists, so an object in both ends up matching the night
    /// state.
    /// </summary>
    void UpdateVisibility()
    {
        SetObjectsVisibility(dayObjects, isDay);
        
        foreach (var group in dayObjectGroups)
        {
            if (group != null)
            {
                List<GameObject> children = GetChildren(group);
                SetObjectsVisibility(children, isDay);
            }
        }
        
        SetObjectsVisibility(nightObjects, !isDay);
        
        foreach (var group in nightObjectGroups)
        {
            if (group != null)
            {
                List<GameObject> children = GetChildren(group);
                SetObjectsVisibility(children, !isDay);
            }
        }
    }
    
    /// <summary>
    /// An object with a SpriteRenderer only has the renderer toggled and stays active, so its other
    /// components keep working; any other object is activated or deactivated as a whole.
    /// </summary>
    void SetObjectsVisibility(List<GameObject> objects, bool visible)
    {
        foreach (var obj in objects)
        {
            if (obj != null)
            {
                SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
                
                if (spriteRenderer != null)
                {
                    spriteRenderer.enabled = visible;
                }
                else
                {
                    obj.SetActive(visible);
                }
            }
        }
    }
    
    /// <summary>
    /// Only direct children are returned, not grandchildren; a new list is built on every call.
    /// </summary>
    List<GameObject> GetChildren(GameObject parent)
    {
        List<GameObject> children = new List<GameObject>();
        
        for (int i = 0; i < parent.transform.childCount; i++)
        {
            children.Add(parent.transform.GetChild(i).gameObject);
        }
        
        return children;
    }
    
    /// <summary>
    /// Applies the change at once instead of waiting for the next Update.
    /// </summary>
    public void SetDay(bool day)
    {
        isDay = day;
        UpdateVisibility();
    }
    
    public void ToggleDayNight()
    {
        isDay = !isDay;
        UpdateVisibility();
    }
}
