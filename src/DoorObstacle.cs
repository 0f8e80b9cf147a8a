using UnityEngine;

/// <summary>
/// A loose item under the MainDoorExit that blocks it until it is taken away.
/// </summary>
public class DoorObstacle : MonoBehaviour
{
}
