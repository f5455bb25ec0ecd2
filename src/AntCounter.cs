/*
 * Shows the count as "current / max" and briefly tints it white when it rises or red when it
 * falls, compared with the value from the previous call.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections;

public class AntCounter : MonoBehaviour
{
    public TextMeshProUGUI countText;
    public Animation anim;
    /// <summary>
    /// Starts at 0, so a first call with any positive count flashes white.
    /// </summary>
    private int lastCount;
    public void UpdateAnts(int current, int max)
    {
        countText.text = $"{current} / {max}"; 

        if (current > lastCount)
        {
            // Stopping the earlier flash keeps its 0.2 s reset to white from cutting the new flash
            // short.
            StopAllCoroutines();
            StartCoroutine(FlashEffect(Color.white));
        }
        else if (current < lastCount)
        {
            StopAllCoroutines();
            StartCoroutine(FlashEffect(Color.red));
        }

        lastCount = current;
    }

    IEnumerator FlashEffect(Color targetColor)
    {
        countText.color = targetColor;
        yield return new WaitForSeconds(0.2f);
        countText.color = Color.white;
    }


}
