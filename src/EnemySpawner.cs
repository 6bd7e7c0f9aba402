/*
 * Spawns waves as nested coroutines: Start runs each wave from StartingWave to the end of the
 * list, repeating while looping is set, and each wave instantiates its enemies one by one at the
 * first waypoint and hands them the wave's config.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField] private List<WaveConfig> waveConfigs;
    [SerializeField] private int StartingWave;
    [SerializeField] private bool looping;

    private IEnumerator Start()
    {
        do
        {
            yield return StartCoroutine(SpawnAllWaves());
        } while (looping) ; 
        
    }

    private IEnumerator SpawnAllWaves()
    {
        for (int WaveIndex = StartingWave; WaveIndex < waveConfigs.Count; WaveIndex++)
        {                       
            var currentWave = waveConfigs[WaveIndex];
            yield return StartCoroutine(SpawnAllEnemiesInWave(currentWave));
        }
    }

    private IEnumerator SpawnAllEnemiesInWave(WaveConfig waveConfig)
    {
        for (int i = 0; i < waveConfig.GetNumberOfEnemies(); i++)
        {
            var NewEnemy = Instantiate(waveConfig.GetEnemyPrefab(), waveConfig.GetWayPoints()[0].transform.position,
                Quaternion.identity);
            NewEnemy.GetComponent<EnemyPath>().SetWaveConfig(waveConfig);
            
            // The wait follows every spawn, including the last, so five enemies 0.3 seconds apart
            // take 1.5 seconds before the next wave begins.
            yield return new WaitForSeconds(waveConfig.GetTimeBetweenSpawns());
        }
    }

}
