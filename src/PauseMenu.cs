/*
 * Toggles pausing on Escape and applies the player's settings. Pause freezes time and audio, frees
 * the cursor and disables the player's controller, and Resume undoes each step. Start first fills
 * the quality, frame-rate and DLSS dropdowns, then LoadSettings reads each saved preference,
 * applies it and mirrors it into the UI. The public Set methods are the live handlers: each
 * applies its value and saves it to PlayerPrefs at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using UnityEngine.Rendering.HighDefinition; 
using TMPro;

public class PauseMenu : MonoBehaviour
{
    [Header("References")]
    public GameObject pauseMenuUI;
    public SC_FPSController playerScript; 

    [Header("Audio Settings")]
    public AudioMixer audioMixer;
    public Slider musicSlider; 
    public Slider sfxSlider;   

    [Header("UI Components")]
    public Toggle vsyncToggle; 
    public TMP_Dropdown qualityDropdown; // Tipe datanya TMP
    public TMP_Dropdown fpsDropdown;     // Tipe datanya TMP
    public Slider sensitivitySlider;
    public Slider fovSlider;
    /// <summary>
    /// Static, so the pause flag is shared by all instances and survives scene loads until Resume
    /// or LoadMenu clears it.
    /// </summary>
    public static bool GameIsPaused = false;
    
    [Header("DLSS Settings")]
    public TMP_Dropdown dlssDropdown; // PAKE TMP_Dropdown
    public HDAdditionalCameraData hdCamera;

    // --- SOLUSI MASALAH FPS ---
    // Kita buat array angka sendiri agar pasti angkanya benar
    // Index 0 = 20 FPS, Index 1 = 30 FPS, ..., Index 5 = Unlimited
    int[] fpsValues = new int[] { 20, 30, 60, 120, 200, -1 };

    void Start()
    {
        pauseMenuUI.SetActive(false);
        // The dropdown options must exist before LoadSettings assigns saved indices to them, so
        // SetupDropdowns runs first.
        SetupDropdowns();
        LoadSettings();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameIsPaused) Resume();
            else Pause();
        }
    }

    public void Resume()
    {
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f; 
        AudioListener.pause = false; 
        GameIsPaused = false;

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        if (playerScript) 
        {
            playerScript.canMove = true;
            playerScript.enabled = true;
        }
    }

    void Pause()
    {
        pauseMenuUI.SetActive(true);
        // With scaled time stopped, Time.deltaTime is 0 and WaitForSeconds no longer advances.
        // AudioListener.pause silences every source that is not set to ignore the listener pause.
        Time.timeScale = 0f; 
        AudioListener.pause = true; 
        GameIsPaused = true;

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        if (playerScript)
        {
            playerScript.canMove = false;
            // Disabling the controller as well as clearing canMove stops its Update entirely while
            // the menu is open.
            playerScript.enabled = false;
        }
    }

    public void LoadMenu()
    {
        // timeScale persists across scene loads, so it is reset here; otherwise the menu would
        // load frozen.
        Time.timeScale = 1f;
        AudioListener.pause = false;
        GameIsPaused = false;
        SceneManager.LoadScene("Menu"); 
    }

    // --- FIX SETUP DROPDOWN (TMP Version) ---
    void SetupDropdowns()
    {
        // 1. QUALITY
        if (qualityDropdown != null)
        {
            qualityDropdown.ClearOptions();
            string[] names = QualitySettings.names;
            List<string> options = new List<string>();
            for (int i = 0; i < names.Length; i++) options.Add(names[i]);
            qualityDropdown.AddOptions(options);
        }

        // 2. MAX FPS (SUDAH FIXED)
        if (fpsDropdown != null)
        {
            fpsDropdown.ClearOptions();
            List<string> options = new List<string>();

            // Kita isi options-nya manual dari array fpsValues
            foreach (int fps in fpsValues)
            {
                // A value of -1 leaves Application.targetFrameRate at the platform default and is
                // shown as Unlimited. Every other entry is labelled with its own number, so
                // dropdown index i always matches fpsValues[i].
                if (fps == -1)
                    options.Add("Unlimited");   // Index 5 bakal jadi Unlimited
                else
                    options.Add(fps.ToString() + " FPS"); // Index 0-4 bakal jadi angka
            }

            fpsDropdown.AddOptions(options);
        }

        // 3. DLSS
        if (dlssDropdown != null)
        {
            dlssDropdown.ClearOptions();
            dlssDropdown.AddOptions(new List<string>
            {
                "OFF",
                "QUALITY",
                "BALANCED",
                "PERFORMANCE",
                "ULTRA PERFORMANCE"
            });
        }
    }

    void LoadSettings()
    {
        // 1. VSYNC
        int savedVSync = PlayerPrefs.GetInt("VSync", 0); 
        QualitySettings.vSyncCount = savedVSync;
        // Any saved value other than 1 leaves the toggle unticked, although the stored value is
        // still applied to vSyncCount.
        if (vsyncToggle != null) vsyncToggle.isOn = (savedVSync == 1);

        // 2. QUALITY
        int savedQuality = PlayerPrefs.GetInt("Quality", QualitySettings.GetQualityLevel());
        // Clamps only from above: with 6 quality levels, a saved level of 7 becomes 5.
        if (savedQuality >= QualitySettings.names.Length) savedQuality = QualitySettings.names.Length - 1;
        
        QualitySettings.SetQualityLevel(savedQuality);
        if (qualityDropdown != null)
        {
            qualityDropdown.value = savedQuality;
            qualityDropdown.RefreshShownValue();
        }

        // 3. MAX FPS (SUDAH FIXED)
        // Default index ke 4 (200 FPS)
        int savedFPSIndex = PlayerPrefs.GetInt("MaxFPSIndex", 4);
        
        // Safety check: Jangan sampe index lebih dari panjang array
        if (savedFPSIndex >= fpsValues.Length) savedFPSIndex = fpsValues.Length - 1;

        // Baca nilai asli dari Array kita, BUKAN dari dropdown
        int actualTargetFPS = fpsValues[savedFPSIndex];
        
        // Terapkan ke Engine
        Application.targetFrameRate = actualTargetFPS;

        // Update tampilan dropdown agar sesuai
        if (fpsDropdown != null)
        {
            fpsDropdown.value = savedFPSIndex; 
            fpsDropdown.RefreshShownValue();
        }

        // 4. SENSITIVITY
        float savedSens = PlayerPrefs.GetFloat("Sensitivity", 2f);
        if (playerScript != null) playerScript.lookSpeed = savedSens;
        if (sensitivitySlider != null) sensitivitySlider.value = savedSens;

        // 5. FOV
        float savedFOV = PlayerPrefs.GetFloat("FOV", 60f); 
        if (playerScript != null && playerScript.playerCamera != null) 
            playerScript.playerCamera.fieldOfView = savedFOV;
        if (fovSlider != null) fovSlider.value = savedFOV;

        // 6. AUDIO
        float savedMusic = PlayerPrefs.GetFloat("MusicVol", 0.75f);
        if (musicSlider != null) musicSlider.value = savedMusic;
        // SetMusicVolume and SetSFXVolume also write their values back to PlayerPrefs, so loading
        // re-saves them unchanged.
        SetMusicVolume(savedMusic);

        float savedSFX = PlayerPrefs.GetFloat("SFXVol", 0.75f);
        if (sfxSlider != null) sfxSlider.value = savedSFX;
        SetSFXVolume(savedSFX);

        // 7. DLSS
        int savedDLSS = PlayerPrefs.GetInt("DLSS", 2); // default Balanced
        if (dlssDropdown != null)
        {
            dlssDropdown.value = savedDLSS;
            dlssDropdown.RefreshShownValue();
        }

        // SetDLSS treats 0 as off and treats any index other than 1–4 like 2.
        SetDLSS(savedDLSS);
    }

    // --- SETTING FUNCTIONS ---

    public void SetVSync(bool isSync)
    {
        // Ticked means vSyncCount 1, one vertical blank per frame; unticked stores 0.
        int value = isSync ? 1 : 0;
        QualitySettings.vSyncCount = value;
        PlayerPrefs.SetInt("VSync", value);
        PlayerPrefs.Save();
    }

    public void SetQuality(int qualityIndex)
    {
        QualitySettings.SetQualityLevel(qualityIndex);
        PlayerPrefs.SetInt("Quality", qualityIndex);
        PlayerPrefs.Save();
    }

    // --- INI FUNGSI GANTI FPS YG SUDAH FIX ---
    public void SetMaxFPS(int index)
    {
        // Ambil nilai FPS beneran dari Array, bukan dari index dropdown
        // Kalau dropdown kirim index 5, array ini bakal ngasih nilai -1
        if (index >= 0 && index < fpsValues.Length)
        {
            int actualFPS = fpsValues[index];
            Application.targetFrameRate = actualFPS;
            
            // Simpan index nya aja (buat UI), tapi nilai enginenya udah bener
            PlayerPrefs.SetInt("MaxFPSIndex", index);
            PlayerPrefs.Save();
        }
    }

    public void SetSensitivity(float sens)
    {
        if (playerScript != null) playerScript.lookSpeed = sens;
        PlayerPrefs.SetFloat("Sensitivity", sens);
        PlayerPrefs.Save();
    }

    public void SetFOV(float fov)
    {
        if (playerScript != null && playerScript.playerCamera != null) 
            playerScript.playerCamera.fieldOfView = fov;
        PlayerPrefs.SetFloat("FOV", fov);
        PlayerPrefs.Save();
    }

    public void SetMusicVolume(float volume) 
    {
        // Maps the 0–1 slider to decibels with 20·log10: 1 gives 0 dB, 0.75 about −2.5 dB and 0.5
        // about −6 dB. The lower clamp at 0.0001 turns 0 into −80 dB instead of log10(0)'s
        // negative infinity. The mixer needs an exposed parameter named MusicVolume.
        if (audioMixer != null) audioMixer.SetFloat("MusicVolume", Mathf.Log10(Mathf.Clamp(volume, 0.0001f, 1f)) * 20);
        PlayerPrefs.SetFloat("MusicVol", volume);
        PlayerPrefs.Save();
    }
    public void SetSFXVolume(float volume) 
    {
        // Same conversion as the music volume, applied to the exposed SFXVolume parameter.
        if (audioMixer != null) audioMixer.SetFloat("SFXVolume", Mathf.Log10(Mathf.Clamp(volume, 0.0001f, 1f)) * 20);
        PlayerPrefs.SetFloat("SFXVol", volume);
        PlayerPrefs.Save();
    }
    
    public void SetDLSS(int index)
    {
        if (hdCamera == null)
        {
            Debug.LogWarning("DLSS Camera NULL");
            return;
        }

        // With no camera the method returns before this point, so the previous DLSS choice stays
        // in PlayerPrefs.
        PlayerPrefs.SetInt("DLSS", index);
        PlayerPrefs.Save();

        // Turning DLSS off leaves allowDynamicResolution and the stored quality mode as they were.
        if (index == 0)
        {
            hdCamera.allowDeepLearningSuperSampling = false;
            Debug.Log("DLSS OFF");
            return;
        }

        hdCamera.allowDynamicResolution = true;
        hdCamera.allowDeepLearningSuperSampling = true;
        // The camera's custom quality settings must be on for the quality mode assigned below to
        // take effect.
        hdCamera.deepLearningSuperSamplingUseCustomQualitySettings = true;

        uint qualityMode;
        // The dropdown order differs from the engine's quality values, so each index is remapped;
        // for example, BALANCED at index 2 becomes 1. Indices outside 1–4 fall back to 1.
        switch (index)
        {
            case 1: qualityMode = 2; break; // Quality
            case 2: qualityMode = 1; break; // Balanced
            case 3: qualityMode = 0; break; // Performance
            case 4: qualityMode = 3; break; // Ultra Performance
            default: qualityMode = 1; break;
        }

        hdCamera.deepLearningSuperSamplingQuality = qualityMode;
        Debug.Log("DLSS Mode = " + index);
    }
}
