/*
 * Cycles the menu backdrop through menuCameras one at a time. Start activates only the first
 * camera and launches a loop that waits switchTime, fades fadeOverlay to opaque, swaps the camera,
 * then fades back in. With the defaults a full cycle takes about 7 s: a 5 s wait plus two 1 s
 * fades.
 */
using UnityEngine;
using System.Collections;

public class MenuBackgroundSystem : MonoBehaviour
{
    [Header("Camera Settings")]
    public Camera[] menuCameras; // isi diisi 3 kamera
    public float switchTime = 5f; // ganti kamera tiap 5 detik

    [Header("UI Fade")]
    public CanvasGroup fadeOverlay;
    public float fadeSpeed = 1f;

    private int currentCamIndex = 0;

    void Start()
    {
        if (menuCameras.Length == 0)
            return;

        // matikan semua kamera dulu
        for (int i = 0; i < menuCameras.Length; i++)
            menuCameras[i].gameObject.SetActive(false);

        // nyalakan kamera pertama
        menuCameras[0].gameObject.SetActive(true);

        StartCoroutine(CameraCycleRoutine());
    }

    IEnumerator CameraCycleRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(switchTime);

            // fade keluar (lebih smooth)
            yield return StartCoroutine(Fade(0f, 1f));

            // matikan kamera sekarang
            menuCameras[currentCamIndex].gameObject.SetActive(false);

            // ganti index
            currentCamIndex++;
            // Wraps back to the first camera; with three cameras, index 2 advances to 3 and resets
            // to 0.
            if (currentCamIndex >= menuCameras.Length)
                currentCamIndex = 0;

            // nyalakan kamera baru
            menuCameras[currentCamIndex].gameObject.SetActive(true);

            // fade masuk
            yield return StartCoroutine(Fade(1f, 0f));
        }
    }

    IEnumerator Fade(float startAlpha, float endAlpha)
    {
        float timer = 0f;

        // timer runs from 0 to 1 at fadeSpeed per second, so a fade lasts 1/fadeSpeed seconds of
        // scaled time. Mathf.Lerp clamps a timer above 1, so the last frame lands on endAlpha.
        while (timer < 1f)
        {
            timer += Time.deltaTime * fadeSpeed;

            if (fadeOverlay != null)
                fadeOverlay.alpha = Mathf.Lerp(startAlpha, endAlpha, timer);

            yield return null;
        }

        if (fadeOverlay != null)
            fadeOverlay.alpha = endAlpha;
    }
}
