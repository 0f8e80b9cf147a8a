/*
 * Drives the title menu. The start panel leads to the difficulty panel, whose dropdown is filled
 * from DifficultyManager's stats and shows the chosen entry's description and enemy numbers. Play
 * stores that choice, resets the saved day to 1 and loads the game scene asynchronously behind a
 * loading bar. Every button handler plays the click sound first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro; // Wajib untuk Dropdown
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class MenuController : MonoBehaviour
{
    [Header("UI Panels")]
    public GameObject startPanel;      // Panel Title (Quit/Start)
    public GameObject difficultyPanel; // Panel Pilih Level
    public GameObject loadingPanel;    // Panel Loading
    public Slider loadingSlider;       

    [Header("Difficulty Components")]
    public TMP_Dropdown difficultyDropdown;

    [Header("Info Panel Texts")]
    public TextMeshProUGUI descText;   
    public TextMeshProUGUI statsInfoText; 

    [Header("Scene Name")]
    public string gameSceneName = "GameScene"; 

    [Header("AUDIO UI")]
    public AudioSource uiSource; // Speaker buat Menu
    public AudioClip clickSound; // Suara pas klik

    void Start()
    {
        // Cari AudioSource otomatis kalau lupa diisi
        if (uiSource == null) uiSource = GetComponent<AudioSource>();

        startPanel.SetActive(true);
        difficultyPanel.SetActive(false);
        loadingPanel.SetActive(false);
        
        StartCoroutine(SetupDropdownRoutine());
    }

    IEnumerator SetupDropdownRoutine()
    {
        // Waits for the DifficultyManager singleton to exist, then until the end of one more
        // frame, before reading its stats list.
        yield return new WaitUntil(() => DifficultyManager.Instance != null);
        yield return new WaitForEndOfFrame();
        SetupDifficultyDropdown();
    }

    void SetupDifficultyDropdown()
    {
        // Dropdown indices follow the order of allDifficultyStats, so the same index can be handed
        // to GetStatsByIndex and SelectDifficultyByIndex.
        difficultyDropdown.ClearOptions();
        List<string> options = new List<string>();

        foreach (EnemyStats stat in DifficultyManager.Instance.allDifficultyStats)
            options.Add(stat.difficultyName);

        difficultyDropdown.AddOptions(options);
        // Clearing listeners first stops a repeated setup from registering
        // UpdateDifficultyInfoPanel twice.
        difficultyDropdown.onValueChanged.RemoveAllListeners();
        difficultyDropdown.onValueChanged.AddListener(UpdateDifficultyInfoPanel);
        difficultyDropdown.value = 0;
        difficultyDropdown.RefreshShownValue();
        // Called directly because assigning a value the dropdown already holds does not raise
        // onValueChanged.
        UpdateDifficultyInfoPanel(0);
    }

    public void UpdateDifficultyInfoPanel(int index)
    {
        EnemyStats stats = DifficultyManager.Instance.GetStatsByIndex(index);
        // An index with no stats leaves both texts unchanged.
        if (stats == null) return;

        if (descText)
            descText.text = stats.description;

        if (statsInfoText)
        {
            string info = "";
            info += $"• Speed: {stats.patrolSpeed} (Patrol) / {stats.chaseSpeed} (Chase)\n";
            info += $"• Vision: {stats.visionDistance} meters\n";
            info += $"• Hearing: {stats.hearingDistance} meters\n";
            info += $"• Memory: {stats.memoryDuration} seconds";
            
            statsInfoText.text = info;
        }
    }

    // --- FUNGSI AUDIO BARU ---
    // Fungsi ini tinggal dipanggil oleh setiap tombol
    public void PlayClickSound()
    {
        if (uiSource && clickSound)
        {
            uiSource.PlayOneShot(clickSound);
        }
    }

    // --- FUNGSI TOMBOL ---

    public void OnStartClicked()
    {
        PlayClickSound(); // Bunyi tombol
        startPanel.SetActive(false);
        difficultyPanel.SetActive(true);
    }

    public void OnPlayGameClicked()
    {
        PlayClickSound(); // Bunyi tombol
        int idx = difficultyDropdown.value;
        DifficultyManager.Instance.SelectDifficultyByIndex(idx);
        
        // Every new game starts from day 1, whatever progress was saved before.
        PlayerPrefs.SetInt("CurrentDay", 1);
        PlayerPrefs.Save();
        StartCoroutine(LoadGameAsync());
    }

    public void OnQuitClicked()
    {
        PlayClickSound(); // Bunyi tombol
        Debug.Log("Quit Game!");
        Application.Quit();
    }

    public void OnBackClicked()
    {
        PlayClickSound(); // Bunyi tombol
        difficultyPanel.SetActive(false);
        startPanel.SetActive(true);
    }

    IEnumerator LoadGameAsync()
    {
        difficultyPanel.SetActive(false);
        loadingPanel.SetActive(true);
        AsyncOperation operation = SceneManager.LoadSceneAsync(gameSceneName);

        while (!operation.isDone)
        {
            // Unity reports loading progress only up to 0.9 until scene activation, so dividing by
            // 0.9 rescales it to 0–1; a progress of 0.45 shows as a half-full slider.
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            if (loadingSlider != null)
                loadingSlider.value = progress;

            yield return null;
        }
    }
}
