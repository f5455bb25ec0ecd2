/*
 * Links a collider's object to its AntEntity, so trigger handlers can find the entity through
 * TryGetComponent.
 */
using UnityEngine;

public class AntEntityProvider : MonoBehaviour
{
    public AntEntity Entity;
}
