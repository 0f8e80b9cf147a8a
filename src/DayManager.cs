using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Counts the days in PlayerPrefs ("CurrentDay"), shows the game-over panel when the player is
/// caught, and starts the next day when they escape.
/// </summary>
public class DayManager : MonoBehaviour
{
    public static DayManager Instance;

    [Header("UI")]
    public TextMeshProUGUI dayText;
    public GameObject gameOverPanel;

    private int currentDay = 1;

    void Awake()
    {
        Instance = this;
        currentDay = PlayerPrefs.GetInt("CurrentDay", 1);
        if (dayText) dayText.text = "Day " + currentDay;
    }

    public void HandlePlayerDeath()
    {
        gameOverPanel.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

    public void CompleteDay()
    {
        PlayerPrefs.SetInt("CurrentDay", currentDay + 1);
        PlayerPrefs.Save();
        SceneManager.LoadScene("GameScene");
    }
}
