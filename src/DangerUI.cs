/*
 * Shows the danger panel with the arrival time rounded up to whole seconds, e.g. 2.1 shows as 3,
 * and turns the vignette on for half a second.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class DangerUI : MonoBehaviour
{
    public GameObject dangerPanel;
    public Image screenVignette;
    public TextMeshProUGUI enemyTimerText;

    public void ShowWarning(float timeToArrival)
    {
        dangerPanel.SetActive(true);
        
        enemyTimerText.text = Mathf.CeilToInt(timeToArrival).ToString();
        
        StartCoroutine(BlinkVignette());
    }

    IEnumerator BlinkVignette()
    {
        screenVignette.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        screenVignette.gameObject.SetActive(false);
    }
}
