/*
 * An asset describing one enemy wave: which prefab to spawn, how many, the delay between spawns,
 * movement speed, and a path prefab whose children serve as waypoints.
 */
using System.Collections.Generic;
using UnityEngine;

//creates menu item to add this to a game asset
[CreateAssetMenu(menuName = "Enemy Wave Config")]

public class WaveConfig : ScriptableObject
{

    [SerializeField] private GameObject enemyPrefab;
    [SerializeField] private GameObject pathPrefab;
    [SerializeField] private float timeBetweenSpawns = 0.3f;
    [SerializeField] private float randomFactor = 0.3f;
    [SerializeField] private int NumberOfEnemys = 5;
    [SerializeField] private float moveSpeed = 2f;


    public GameObject GetEnemyPrefab()
    { 
        return enemyPrefab; 
    }

    /// <summary>
    /// A new list is built on each call from pathPrefab's direct children in hierarchy order, so
    /// index 0 is the spawn point EnemySpawner uses.
    /// </summary>
    public List<Transform> GetWayPoints()
    {
        var Waypoints = new List<Transform>();
        foreach (Transform child in pathPrefab.transform)
        {
            Waypoints.Add(child);
        }
        return Waypoints;
    }

    public float GetTimeBetweenSpawns()
    {
        return timeBetweenSpawns;
    }

    public int GetNumberOfEnemies()
    {
        return NumberOfEnemys;
    }

    public float GetMoveSpeed()
    { return moveSpeed; }
}
