/*
 * Runs the caught-by-enemy sequence once. TriggerGameOver drops the held item, stops the movement
 * script, makes the Rigidbody kinematic and starts a timer, while Update turns the camera toward
 * the enemy on every frame. After timeBeforeFadeOut seconds, DayManager handles the death.
 * ResetState clears the caught flag so the sequence can fire again.
 */
using UnityEngine;
using System.Collections;

public class PlayerCaughtHandler : MonoBehaviour
{
    [Header("Components")]
    public SC_FPSController playerMovementScript;
    public Camera playerCamera;

    [Header("Settings")]
    public float timeBeforeFadeOut = 1.5f;
    public float rotationSpeed = 8f;

    public PlayerInventory playerInventory;
    
    private bool isCaught = false;
    private Transform enemyTransform;

    void Start()
    {
        if (!playerInventory) 
            playerInventory = GetComponent<PlayerInventory>();
    }

    public void TriggerGameOver(Transform enemy)
    {
        // Further triggers while the player is already caught are ignored, so the item drops and
        // the timer starts only once.
        if (isCaught) return; 
        isCaught = true;
        enemyTransform = enemy;

        // Item dijatuhkan otomatis
        if (playerInventory != null)
        {
            playerInventory.DropItem();
        }

        // Matikan gerakan
        if (playerMovementScript != null)
        {
            playerMovementScript.canMove = false;
            playerMovementScript.enabled = false;
        }

        // Matikan Rigidbody
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null) rb.isKinematic = true;

        StartCoroutine(JumpscareSequence());
    }

    void Update()
    {
        if (isCaught && enemyTransform != null && playerCamera != null)
        {
            // Aims 1.6 m above the enemy's pivot. At 60 fps with rotationSpeed 8, the Slerp factor
            // is 8 × 0.0167 ≈ 0.13, so each frame closes about 13% of the remaining angle.
            Vector3 dir = (enemyTransform.position + Vector3.up * 1.6f) - playerCamera.transform.position;
            Quaternion lookRot = Quaternion.LookRotation(dir);

            playerCamera.transform.rotation = Quaternion.Slerp(
                playerCamera.transform.rotation, 
                lookRot, 
                Time.deltaTime * rotationSpeed
            );
        }
    }

    IEnumerator JumpscareSequence()
    {
        // Uses scaled time, so this wait does not advance while timeScale is 0.
        yield return new WaitForSeconds(timeBeforeFadeOut);

        // Panggil DayManager buat handle UI Game Over
        if (DayManager.Instance != null)
        {
            DayManager.Instance.HandlePlayerDeath();
        }
        else
        {
            Debug.LogError("DayManager GAK ADA DI SCENE! Masukkan prefab _DayManager.");
        }
    }
    
    public void ResetState()
    {
        isCaught = false;
        enemyTransform = null;
        
        Rigidbody rb = GetComponent<Rigidbody>();
        // Restores the physics and the crosshair colour only.
        if (rb != null) rb.isKinematic = false;

        if (playerInventory != null && playerInventory.crosshairImage != null) 
            playerInventory.crosshairImage.color = playerInventory.normalColor;
    }
}
