/*
 * Picks and runs one ant behavior at a time from the IAntBehavior components on the same object.
 * Each selection stops the previous behavior and unsubscribes from it. It then asks every behavior
 * to refresh its priority and begins the one with the highest positive priority. The chosen
 * behavior's Break event is wired back to the selection, so a behavior that ends or fails triggers
 * a new choice. Disabling the component stops the current behavior and drops that subscription.
 */
using System.Collections;
using UnityEngine;

public class AntAI : MonoBehaviour
{
    private IAntBehavior[] _behaviors;
    private IAntBehavior _currentBehavior;

    private void Start()
    {
        // Collected once in Start, so behaviors added later are not considered.
        _behaviors = GetComponents<IAntBehavior>();
        UpdateCurentBehavior();
    }

    private void OnDisable()
    {
        if(_currentBehavior != null)
        {
            _currentBehavior.Break -= UpdateCurentBehavior;

            if (_currentBehavior.IsActive)
            {
                _currentBehavior.Stop();
            }
        }
    }

    private IEnumerator StresTest()
    {
        for (int i = 0; i < 1000; i++)
        {
            yield return new WaitForSeconds(0.5f);
            UpdateCurentBehavior();
        }
    }

    public void UpdateCurentBehavior()
    {
        if (_currentBehavior != null)
        {
            _currentBehavior.Break -= UpdateCurentBehavior;

            if (_currentBehavior.IsActive)
            {
                _currentBehavior.Stop();
            }

            _currentBehavior = null;
        }

        // Behaviors need a priority above 0 to be chosen; if none qualify, none is begun.
        int p = 0;

        for (int i = 0; i < _behaviors.Length; i++)
        {
            _behaviors[i].UpdatePriority();

            // The comparison is strictly greater-than, so on equal priorities the earlier
            // component in the array wins.
            if (_behaviors[i].Priority > p)
            {
                p = _behaviors[i].Priority;
                _currentBehavior = _behaviors[i];
            }
        }

        if (_currentBehavior != null)
        {
            _currentBehavior.Break += UpdateCurentBehavior;
            if (!_currentBehavior.IsActive)
            {
                _currentBehavior.Begin();
            }
        }
    }
}
