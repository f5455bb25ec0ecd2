/*
 * Kills any ant whose collider carries an AntEntityProvider and stays in this trigger while its
 * entity's IsOnGraund flag, set by AntStandOnFriend, is false.
 */
using UnityEngine;

public class AntKillZone : MonoBehaviour
{
    private void OnTriggerStay2D(Collider2D collision)
    {
        if(!collision.TryGetComponent(out AntEntityProvider provider)) 
            return;

        if(!provider.Entity.IsOnGraund)
        {
            provider.Entity.Deat();
        }
    }
}
