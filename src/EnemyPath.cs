/*
 * Moves a spawned enemy along its wave's waypoints in order at the wave's speed, then destroys it
 * past the last one. SetWaveConfig must run before Start, which reads the waypoints and places the
 * enemy on the first.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyPath : MonoBehaviour
{
    private WaveConfig waveConfig;
    private List<Transform> Waypoints;
    private int WayPointIndex;

    // Start is called before the first frame update
    private void Start()
    {
        Waypoints = waveConfig.GetWayPoints();
        transform.position = Waypoints[WayPointIndex].position;
    }

    // Update is called once per frame
    private void Update()
    {
        Move();
    }
    public void SetWaveConfig(WaveConfig waveConfig)

    {
        this.waveConfig = waveConfig;
    }
    private void Move()
    {
        if (WayPointIndex <= Waypoints.Count - 1) 
        {
            var targetPosition = Waypoints[WayPointIndex].transform.position;
            var movementThisFrame = waveConfig.GetMoveSpeed() * Time.deltaTime;
            transform.position = Vector2.MoveTowards(transform.position, targetPosition, movementThisFrame);

            // MoveTowards lands exactly on the target once it is within one frame's step, so this
            // check advances the index; with three waypoints, index 3 takes the destroy branch.
            if (transform.position == targetPosition)
            {
                WayPointIndex++;
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
}
