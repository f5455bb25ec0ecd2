/*
 * Static singleton that holds the HUD modules and the end screens; Awake overwrites Instance, so
 * the last instance to wake wins. Defeat hides every direct child before showing its screen, while
 * restart reloads the active scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    [Header("Modules")]
    public RainTimer rainTimer;
    public AntCounter antCounter;

    public GameObject victoryScreen;
    public GameObject defeatScreen;

    void Awake() => Instance = this;

    public void SetVictory()
    {
        victoryScreen.SetActive(true); 
    }
    public void SetDefeat()
    {
        foreach (Transform a in transform)
        {
            a.gameObject.SetActive(false);
        }
        
        defeatScreen.SetActive(true); 
    }
    public void RestartGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
