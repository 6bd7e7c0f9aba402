/*
 * Runs one enemy: a random countdown fires downward lasers, and trigger contacts with a
 * DamageDealer subtract its damage from Health. At zero or below the enemy is destroyed, leaves a
 * one-second explosion, plays its death clip and adds BonusPerDeath to the Score found in the
 * scene.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    [Header("Enemy properties")]
    [SerializeField] private float Health = 100f;
    [SerializeField] private float minTimeBetweenShots = 0.2f;
    [SerializeField] private float maxTimeBetweenShots = 3f;
    [SerializeField] private float projectilefireperiod = 0.1f;
    [SerializeField] private GameObject Explosion;
    [SerializeField] private AudioClip DeathSound;
    [Range(0f, 1f)] [SerializeField] private float DeathVolume;
    [SerializeField] private int BonusPerDeath;
    [Header("Enemy Laser")]
    private float ShotCounter;
    [SerializeField] private GameObject Projectile;
    [SerializeField] private AudioClip FireSound;
    [Range(0f, 1f)] [SerializeField] private float FireVolume;
    // Start is called before the first frame update
    private void Start()
    {
        // The first shot comes after a random delay, anywhere from 0.2 to 3 seconds with the
        // defaults, so enemies spawned together do not fire in step.
        ShotCounter = Random.Range(minTimeBetweenShots, maxTimeBetweenShots);
    }

    // Update is called once per frame
    private void Update()
    {
        CountDownAndShot();
    }

    private void CountDownAndShot()
    {
        ShotCounter -= Time.deltaTime;
        if (ShotCounter <= 0f)
        {
            Fire();
            ShotCounter = Random.Range(minTimeBetweenShots, maxTimeBetweenShots);
        }
    }
    private void Fire()
    {
        GameObject Laser = Instantiate(Projectile, transform.position, Quaternion.identity);
        // The laser moves straight down at projectilefireperiod world units per second and is
        // removed after five seconds if nothing destroyed it first.
        Laser.GetComponent<Rigidbody2D>().velocity = new Vector2(0, -projectilefireperiod);
        AudioSource.PlayClipAtPoint(FireSound, Camera.main.transform.position, FireVolume);
        Destroy(Laser, 5f);
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        DamageDealer damageDealer = collision.GetComponent<DamageDealer>();
        // Only colliders carrying a DamageDealer damage a living enemy; all others are ignored.
        if (!damageDealer || Health <= 0) { return; }
        ProcessHit(damageDealer);
    }

    private void ProcessHit(DamageDealer damageDealer)
    {
        // Destroy is deferred to the frame's end, so later triggers in the same frame still
        // arrive; the Health check before this call keeps them from repeating the death steps.
        Health -= damageDealer.GetDamage();
        damageDealer.Hit();
        if(Health <= 0)
        {
            Destroy(gameObject);
            Destroy(Instantiate(Explosion, transform.position, Quaternion.identity), 1f);
            AudioSource.PlayClipAtPoint(DeathSound, Camera.main.transform.position, DeathVolume);
            // Give Score
            FindObjectOfType<Score>().AddScore(BonusPerDeath);


        }
    }
}
