/*
 * Shows the player's Health each frame; once no Player is found, the last value stays, which Death
 * sets to 0.
 */
using UnityEngine;
using TMPro;

public class HealthDisplay : MonoBehaviour
{
    public float Health { get; private set; }

    [SerializeField] private TextMeshProUGUI PlayerHealth;

    // Update is called once per frame
    private void Update()
    {
        Player player = FindObjectOfType<Player>();
        if (player != null)
        {
            Health = player.Health;
        }
        PlayerHealth.text = Health.ToString();
         
    }

    public void Death()
    {
        Health = 0;
    }
}
