using UnityEngine;

/// <summary>
/// First-person walk and look. Nothing moves while canMove is off or the CharacterController is
/// disabled (hiding in a locker).
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class SC_FPSController : MonoBehaviour
{
    [Header("Movement")]
    public float walkingSpeed = 4f;
    public bool canMove = true;
    [HideInInspector] public bool isHiding = false;

    [Header("Look")]
    public Camera playerCamera;
    public float lookSpeed = 2f;
    public float lookXLimit = 80f;

    private CharacterController characterController;
    private float rotationX = 0f;

    void Start()
    {
        characterController = GetComponent<CharacterController>();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Update()
    {
        if (!canMove || !characterController.enabled)
            return;

        Vector3 move = transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal");
        characterController.Move(move * walkingSpeed * Time.deltaTime);

        // Pitch turns the camera, yaw turns the player.
        rotationX = Mathf.Clamp(rotationX - Input.GetAxis("Mouse Y") * lookSpeed, -lookXLimit, lookXLimit);
        playerCamera.transform.localRotation = Quaternion.Euler(rotationX, 0, 0);
        transform.rotation *= Quaternion.Euler(0, Input.GetAxis("Mouse X") * lookSpeed, 0);
    }
}
