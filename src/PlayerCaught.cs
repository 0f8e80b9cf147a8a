/*
 * Turns playerCamera toward an enemy. CaughtByEnemy starts a coroutine that, every frame, slerps
 * the camera toward the enemy by Time.deltaTime × lookSpeed, until this object is deactivated or
 * destroyed.
 */
using System.Collections;
using UnityEngine;

public class PlayerCaught : MonoBehaviour
{
    public Transform playerCamera;    
    public float lookSpeed = 5f;      

    public void CaughtByEnemy(Transform enemy)
    {
        StartCoroutine(LookAtEnemy(enemy));
    }

    IEnumerator LookAtEnemy(Transform enemy)
    {
        while (true) 
        {
            Vector3 dir = enemy.position - playerCamera.position;
            Quaternion lookRot = Quaternion.LookRotation(dir);

            playerCamera.rotation = Quaternion.Slerp(
                playerCamera.rotation,
                lookRot,
                Time.deltaTime * lookSpeed
            );
            
            yield return null;
        }
    }
}
