/*
 * Each frame, unless the player is hiding, casts a ray of length reach from the player camera. It
 * acts on the first collider hit, testing for a locker, then the main door, then any Rigidbody, so
 * a collider with more than one of these gets the first match. The prompt text and crosshair
 * colour show what E would do on that target. The door can be opened only when the held item's
 * name equals its requiredKeyName. Opening it starts the next day through DayManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Looks along the player camera: E hides in a locker, takes a loose item or opens the main door
/// with its key; G drops the held item. LockerInteract owns the prompt while the player hides.
/// </summary>
public class PlayerInventory : MonoBehaviour
{
    [Header("Interaction")]
    public float reach = 3f;
    public Transform holdPoint;

    [Header("UI")]
    public TextMeshProUGUI interactionText;
    public Image crosshairImage;
    public Color normalColor = Color.white;
    public Color interactColor = Color.yellow;

    [HideInInspector] public Rigidbody heldItem;

    private SC_FPSController player;

    void Start()
    {
        player = GetComponent<SC_FPSController>();
        HideInteractionText();
    }

    void Update()
    {
        // Returns before the ray so the prompt stays with LockerInteract while the player hides.
        if (player.isHiding)
            return;

        // G is handled before E, so pressing both in one frame drops the held item and may then
        // take what is in view.
        if (Input.GetKeyDown(KeyCode.G))
            DropItem();

        bool interact = Input.GetKeyDown(KeyCode.E);
        Transform cam = player.playerCamera.transform;
        RaycastHit hit;
        if (!Physics.Raycast(cam.position, cam.forward, out hit, reach))
        {
            HideInteractionText();
            return;
        }

        LockerInteract locker = hit.collider.GetComponent<LockerInteract>();
        MainDoorExit door = hit.collider.GetComponent<MainDoorExit>();
        Rigidbody item = hit.collider.GetComponent<Rigidbody>();

        if (locker != null)
        {
            SetInteractionText("E - Hide");
            if (interact) locker.Interact(player, this);
        }
        else if (door != null)
        {
            // Blocked is tested before the key, so even with the Master Key in hand the door reads
            // Blocked until the plank is taken.
            if (door.IsBlocked())
                SetInteractionText(door.doorNameUI + " - Blocked");
            else if (heldItem == null || heldItem.name != door.requiredKeyName)
                SetInteractionText(door.doorNameUI + " - Needs " + door.requiredKeyName);
            else
            {
                SetInteractionText("E - Open " + door.doorNameUI);
                if (interact) DayManager.Instance.CompleteDay();
            }
        }
        else if (item != null)
        {
            SetInteractionText("E - Take " + item.name);
            if (interact) TakeItem(item);
        }
        else
            HideInteractionText();
    }

    void TakeItem(Rigidbody item)
    {
        // Any item already held is dropped first, so only one is carried at a time.
        DropItem();
        heldItem = item;
        // Parented to the hold point, so it no longer lies under a door.
        item.isKinematic = true;
        // Kinematic so physics no longer moves it, and with its collider off so rays and other
        // colliders ignore it while held.
        item.GetComponent<Collider>().enabled = false;
        item.transform.parent = holdPoint;
        // Zero local position places the item exactly at the hold point.
        item.transform.localPosition = Vector3.zero;
    }

    public void DropItem()
    {
        if (heldItem == null) return;
        // Clearing the parent keeps the world position, so the item falls from where it was held
        // once physics is back on.
        heldItem.transform.parent = null;
        heldItem.GetComponent<Collider>().enabled = true;
        heldItem.isKinematic = false;
        heldItem = null;
    }

    public void SetInteractionText(string text)
    {
        interactionText.text = text;
        interactionText.gameObject.SetActive(true);
        // The crosshair is optional; only the text is required.
        if (crosshairImage) crosshairImage.color = interactColor;
    }

    public void HideInteractionText()
    {
        interactionText.gameObject.SetActive(false);
        if (crosshairImage) crosshairImage.color = normalColor;
    }
}
