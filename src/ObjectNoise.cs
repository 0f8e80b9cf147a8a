/*
 * Turns hard impacts into noise that enemies can hear. Once one second after Start has passed, any
 * collision with a relative speed above velocityThreshold plays dropSound at a random pitch
 * between 0.8 and 1.2, then calls HearNoise with this object's position on every EnemyAI in the
 * scene.
 */
using UnityEngine;

public class ObjectNoise : MonoBehaviour
{
    public float noiseRadius = 15f;
    public float velocityThreshold = 2.0f;
    
    [Header("Settings")]
    public AudioSource audioSource;
    public AudioClip dropSound;

    private bool canMakeNoise = false;

    void Start()
    {
        Invoke("EnableNoise", 1f);
    }

    void EnableNoise()
    {
        canMakeNoise = true;
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!canMakeNoise) return;

        if (collision.relativeVelocity.magnitude > velocityThreshold)
        {
            if (audioSource && dropSound)
            {
                audioSource.pitch = Random.Range(0.8f, 1.2f);
                audioSource.PlayOneShot(dropSound);
            }
            MakeNoise(transform.position);
        }
    }

    void MakeNoise(Vector3 pos)
    {
        EnemyAI[] enemies = FindObjectsOfType<EnemyAI>();
        foreach (var e in enemies)
        {
            e.HearNoise(pos);
        }
    }
}
