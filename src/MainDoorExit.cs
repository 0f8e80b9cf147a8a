using UnityEngine;

public class MainDoorExit : MonoBehaviour
{
    [Header("Settings")]
    public string doorNameUI = "Main Door";
    public string requiredKeyName = "Master Key"; // Sesuai item di inventory
    
    /// <summary>
    /// Any active DoorObstacle on this object or below it counts as blocking.
    /// </summary>
    public bool IsBlocked()
    {
        // Jika ada DoorObstacle di child, anggap pintu tertutup
        return GetComponentsInChildren<DoorObstacle>().Length > 0;
    }
}
