/*
 * Registers a click handler on the assigned button that passes the serialized url to
 * Application.OpenURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class SearchUrl : MonoBehaviour
{
    [Header("Settings")]
    [SerializeField] private string url;
    [SerializeField] private Button searchButton;

    void Start()
    {
        if (searchButton != null) searchButton.onClick.AddListener(OpenUrl);
    }

    private void OpenUrl()
    {
        Application.OpenURL(url);
    }
}
