/*
 * Keeps the entity's IsOnGraund flag true while a non-trigger collider overlaps this trigger, and
 * clears it 0.1 s after contact ends unless contact resumes. _buffer records contact: an exit
 * starts the delay, and a stay during the delay sets it again so the flag is kept.
 */
using System.Collections;
using UnityEngine;

public class AntStandOnFriend : MonoBehaviour
{
    private AntEntityProvider _provider;
    private bool _buffer;

    private void Awake()
    {
        this.TryGetComponent(out _provider);
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.isTrigger)
        {
            return;
        }

        Debug.Log("Enter " + name);
        _provider.Entity.IsOnGraund = true;
        _buffer = true;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.isTrigger)
        {
            return;
        }

        // Only the first exit after a stay starts the timer; later exits before a new stay just
        // log.
        if (_buffer)
        {
            _buffer = false;
            StartCoroutine(CouteTime());
            return;
        }

        Debug.Log("Exit " + name);
    }

    private IEnumerator CouteTime()
    {
        yield return new WaitForSeconds(0.1f);
        if (!_buffer)
        {
            _provider.Entity.IsOnGraund = false;
        }
    }
}
