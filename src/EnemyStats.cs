// One difficulty's numbers, which the enemy takes when it is selected.
[System.Serializable]
public class EnemyStats
{
    public string difficultyName;
    public string description;
    public float patrolSpeed;
    public float chaseSpeed;
    public float visionDistance;
    public float hearingDistance;
    public float memoryDuration;
}
