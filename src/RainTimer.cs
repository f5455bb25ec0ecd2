/*
 * Formats a time in seconds as mm:ss and turns a sky disk clockwise by the elapsed fraction of
 * maxTime; Update feeds it the seconds since start against 200.
 */
using UnityEngine;
using TMPro;

public class RainTimer : MonoBehaviour
{
    [Header("Elements")]
    public TextMeshProUGUI timerText;
    public RectTransform skyDisk;

    public void UpdateTimer(float currentTime, float maxTime)
    {
        // E.g. 125 of 200 gives 0.625, a 225° turn, and the text 02:05.
        float progress = currentTime / maxTime;

        int minutes = Mathf.FloorToInt(currentTime / 60);
        int seconds = Mathf.FloorToInt(currentTime % 60);
        timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);

        if (skyDisk != null)
        {
            float angle = progress * 360f;
            skyDisk.localEulerAngles = new Vector3(0, 0, -angle);
        }

        Debug.Log($"Timer Updated: {timerText.text}, Progress: {progress:P2}");
    }

    void Update()
    {
        UpdateTimer(Time.time, 200f);
    }
}
