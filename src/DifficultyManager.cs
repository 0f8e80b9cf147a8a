/*
 * Holds the three difficulties in the order the menu lists them and keeps the chosen one in
 * selectedStats, which EnemyAI copies in its Start when it is set. The first instance to wake
 * becomes Instance and survives scene loads. Any later copy destroys itself, so a choice made in
 * the menu carries into GameScene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the difficulties in dropdown order and keeps the selected one across scene loads.
/// </summary>
public class DifficultyManager : MonoBehaviour
{
    public static DifficultyManager Instance;

    [Header("Difficulties")]
    public List<EnemyStats> allDifficultyStats = new List<EnemyStats>
    {
        new EnemyStats { difficultyName = "Easy", description = "A slow hunter with poor senses.",
            patrolSpeed = 1.5f, chaseSpeed = 3f, visionDistance = 8f, hearingDistance = 8f, memoryDuration = 3f },
        new EnemyStats { difficultyName = "Normal", description = "It sees and hears what you would.",
            patrolSpeed = 2f, chaseSpeed = 3.5f, visionDistance = 12f, hearingDistance = 12f, memoryDuration = 5f },
        new EnemyStats { difficultyName = "Hard", description = "Fast, sharp-eyed and slow to forget.",
            patrolSpeed = 2.5f, chaseSpeed = 4.5f, visionDistance = 16f, hearingDistance = 16f, memoryDuration = 8f },
    };

    [HideInInspector] public EnemyStats selectedStats;

    void Awake()
    {
        // The Menu scene loaded again brings a second copy, which removes itself.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public EnemyStats GetStatsByIndex(int index)
    {
        // An index outside the list gives null rather than throwing, for example 3 with three
        // entries. If that null is selected, the enemy keeps its own defaults.
        if (index < 0 || index >= allDifficultyStats.Count) return null;
        return allDifficultyStats[index];
    }

    public void SelectDifficultyByIndex(int index)
    {
        selectedStats = GetStatsByIndex(index);
    }
}
