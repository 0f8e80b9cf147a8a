using UnityEngine;

/// <summary>
/// Patrols, chases the player it sees, heads for the last place it saw them for memoryDuration,
/// then searches there. Noises draw it to look. Its numbers come from the selected difficulty.
/// </summary>
public class EnemyAI : MonoBehaviour
{
    [Header("Stats")] // replaced by the selected difficulty
    public float patrolSpeed = 2f;
    public float chaseSpeed = 3.5f;
    public float visionDistance = 12f;
    public float hearingDistance = 12f;
    public float memoryDuration = 5f;

    [Header("Patrol")]
    public Transform[] patrolPoints;
    public float searchDuration = 3f;

    [Header("Detection")]
    public LayerMask obstacleMask;
    public float catchDistance = 1.2f;

    enum State { Patrol, Search, Chase, GoToLocker, Caught }
    private State state = State.Patrol;
    private SC_FPSController player;
    private Vector3 target;
    private int patrolIndex = 0;
    private float timer = 0f;

    void Start()
    {
        player = FindObjectOfType<SC_FPSController>();

        DifficultyManager difficulty = DifficultyManager.Instance;
        if (difficulty != null && difficulty.selectedStats != null)
        {
            EnemyStats stats = difficulty.selectedStats;
            patrolSpeed = stats.patrolSpeed;
            chaseSpeed = stats.chaseSpeed;
            visionDistance = stats.visionDistance;
            hearingDistance = stats.hearingDistance;
            memoryDuration = stats.memoryDuration;
        }
    }

    void Update()
    {
        if (state == State.Caught)
            return;

        bool seen = state != State.GoToLocker && CanSeePlayer();
        if (seen)
        {
            state = State.Chase;
            target = player.transform.position;
            timer = memoryDuration;
        }

        switch (state)
        {
            case State.Patrol:
                if (patrolPoints.Length > 0 && MoveTo(patrolPoints[patrolIndex].position, patrolSpeed) < 0.1f)
                    patrolIndex = (patrolIndex + 1) % patrolPoints.Length;
                break;

            case State.Chase:
                // Out of sight, it keeps heading for the last place it saw them for memoryDuration.
                timer -= Time.deltaTime;
                if (MoveTo(target, chaseSpeed) < catchDistance && seen)
                    Catch();
                else if (timer <= 0f)
                    LosePlayerTrace();
                break;

            case State.Search:
                // Looks around the place for searchDuration once there, then patrols again.
                if (MoveTo(target, patrolSpeed) < 0.1f)
                {
                    timer -= Time.deltaTime;
                    if (timer <= 0f) state = State.Patrol;
                }
                break;

            case State.GoToLocker:
                if (MoveTo(target, chaseSpeed) < catchDistance)
                    Catch();
                break;
        }
    }

    // Within visionDistance, with nothing on obstacleMask between its eye and the player.
    bool CanSeePlayer()
    {
        if (player == null || player.isHiding)
            return false;

        Vector3 eye = transform.position + Vector3.up * 1.6f;
        return Vector3.Distance(eye, player.transform.position) <= visionDistance
            && !Physics.Linecast(eye, player.transform.position, obstacleMask);
    }

    // Walks straight towards the point on its own level and returns how far it still is.
    float MoveTo(Vector3 point, float speed)
    {
        point.y = transform.position.y;
        transform.position = Vector3.MoveTowards(transform.position, point, speed * Time.deltaTime);
        return Vector3.Distance(transform.position, point);
    }

    void Catch()
    {
        state = State.Caught;
        player.GetComponent<PlayerCaughtHandler>().TriggerGameOver(transform);
    }

    public bool IsCurrentlyChasing()
    {
        return state == State.Chase;
    }

    public void HearNoise(Vector3 position)
    {
        // Not while chasing or catching.
        if (state >= State.Chase)
            return;

        if (Vector3.Distance(transform.position, position) <= hearingDistance)
            Search(position);
    }

    public void LosePlayerTrace()
    {
        Search(target);
    }

    public void CatchPlayerInLocker(Transform locker)
    {
        target = locker.position;
        state = State.GoToLocker;
    }

    void Search(Vector3 place)
    {
        target = place;
        timer = searchDuration;
        state = State.Search;
    }
}
