/*
 * Hides the player in a locker and lets them out again. Interact caches the player's controller,
 * CharacterController and inventory, and EnterLocker flags hiding, turns off the
 * CharacterController and snaps the player to hidePoint. While the player is inside, Update shows
 * the exit prompt and calls ExitLocker on E, which moves the player to exitPoint before restoring
 * control. Each entry also runs CheckEnemyVision.
 */
using UnityEngine;

public class LockerInteract : MonoBehaviour
{
    [Header("Components")]
    public Transform hidePoint;
    public Transform exitPoint;

    [Header("Sound")]
    public AudioSource audioSource;
    public AudioClip hideSound;

    [HideInInspector] public bool isPlayerInside = false;

    private SC_FPSController playerController;
    private CharacterController playerCharController;
    private PlayerInventory playerInventory;

    private EnemyAI enemy;
    /// <summary>
    /// Set to 0.5 s on every entry and exit and counted down in Update, so neither E nor Interact
    /// can flip the state again within half a second.
    /// </summary>
    private float interactionCooldown = 0f;

    void Start()
    {
        enemy = FindObjectOfType<EnemyAI>();
    }

    void Update()
    {
        if (interactionCooldown > 0)
            interactionCooldown -= Time.deltaTime;

        if (isPlayerInside)
        {
            if (playerInventory != null)
            {
                playerInventory.SetInteractionText("E - Exit Locker");

                if (playerInventory.crosshairImage)
                    playerInventory.crosshairImage.color = playerInventory.interactColor;
            }

            if (Input.GetKeyDown(KeyCode.E) && interactionCooldown <= 0f)
            {
                ExitLocker();
            }
        }
    }

    public void Interact(SC_FPSController player, PlayerInventory inventory)
    {
        // Only an empty locker that is off cooldown accepts a player, and ExitLocker relies on the
        // references cached here.
        if (!isPlayerInside && interactionCooldown <= 0f)
        {
            playerController = player;
            playerCharController = player.GetComponent<CharacterController>();
            playerInventory = inventory;
            EnterLocker();
        }
    }

    void EnterLocker()
    {
        isPlayerInside = true;
        interactionCooldown = 0.5f;

        if (audioSource && hideSound)
            audioSource.PlayOneShot(hideSound);

        // state
        playerController.isHiding = true;

        // disable collider
        playerCharController.enabled = false;

        // move
        playerController.transform.position = hidePoint.position;
        playerController.transform.rotation = hidePoint.rotation;

        CheckEnemyVision();
    }

    void ExitLocker()
    {
        isPlayerInside = false;
        interactionCooldown = 0.5f;

        if (audioSource && hideSound)
            audioSource.PlayOneShot(hideSound);

        if (playerInventory != null)
            playerInventory.HideInteractionText();

        playerController.transform.position = exitPoint.position;
        playerController.transform.rotation = exitPoint.rotation;

        // Re-enabled only after the teleport, because an enabled CharacterController can override
        // a direct change to the transform.
        playerCharController.enabled = true;

        playerController.isHiding = false;
    }

    void CheckEnemyVision()
    {
        if (enemy == null)
            return;

        if (!enemy.IsCurrentlyChasing())
            return;

        float dist = Vector3.Distance(transform.position, enemy.transform.position);

        Vector3 eye = enemy.transform.position + Vector3.up * 1.6f;
        Vector3 target = transform.position;

        // cek halangan (kalau tembok = aman)
        bool canSee = !Physics.Linecast(eye, target, enemy.obstacleMask);

        // Example: a chasing enemy 8 m from the locker, with nothing in obstacleMask between its
        // 1.6 m eye point and the locker, catches the player. At 12 m, or with a wall in between,
        // it loses the trace instead.
        if (dist < 10f && canSee)
        {
            Debug.Log("ENEMY LIHAT KAMU MASUK LOKER!");
            enemy.CatchPlayerInLocker(transform);
        }
        else
        {
            Debug.Log("Enemy kehilangan jejak, mulai mencari...");
            enemy.LosePlayerTrace();
        }
    }
}
