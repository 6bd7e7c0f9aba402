/*
 * Drives the player ship: each frame it reads the movement axes, clamps the new position inside
 * the camera view, and starts or stops a firing coroutine with Fire1. Trigger contacts with a
 * DamageDealer lower Health, and reaching zero hands off to Level.GameOver, which calls back into
 * Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    [Header("Player Properties")]
    [Range(0.1f, 20f)] [SerializeField] private float speed = 10f;
    [SerializeField] private float padding = 0.5f;
    [field: SerializeField] public float Health { get; private set; } = 200f;

    [Header("Player Laser")]
    [Range(0.1f, 20f)] [SerializeField] private float shotSpeed = 10f;
    [SerializeField] private GameObject shoot;
    [SerializeField] private float projectilefireperiod = 0.1f;
    [SerializeField] private GameObject Explosion;
    [SerializeField] private AudioClip DeathSound;
    [SerializeField] private AudioClip FireSound;
    [Range(0f, 1f)] [SerializeField] private float DeathVolume;
    [Range(0f, 1f)] [SerializeField] private float FireVolume;

    private float minXonScreen;
    private float maxXonScreen;
    private float minYonScreen;
    private float maxYonScreen;
    Coroutine FiringCoroutine = null;
    // Start is called before the first frame update
    void Start()
    {
        setPlayBounders();
        
    }

    /// <summary>
    /// Bounds come from Camera.main once in Start, so they stay fixed if the camera later moves;
    /// viewport points (0,0), (1,0) and (0,1) give the left, right, bottom and top edges in world
    /// units.
    /// </summary>
    private void setPlayBounders()
    {
        Camera Gamecamera = Camera.main;
        minXonScreen = Gamecamera.ViewportToWorldPoint(Vector3.zero).x;
        maxXonScreen = Gamecamera.ViewportToWorldPoint(Vector3.right).x;
        minYonScreen = Gamecamera.ViewportToWorldPoint(Vector3.zero).y;
        maxYonScreen = Gamecamera.ViewportToWorldPoint(Vector3.up).y;
    }

    // Update is called once per frame
    void Update()
    {
        float XPositionChange = Input.GetAxis("Horizontal") * Time.deltaTime * speed;
        float YPositionChange = Input.GetAxis("Vertical") * Time.deltaTime * speed;

        // Padding keeps the ship inside the edges: with a view from -4 to 4 and padding 0.5, x
        // stays within -3.5 to 3.5.
        var XMoveValue = Mathf.Clamp(transform.position.x + XPositionChange, minXonScreen + padding, 
            maxXonScreen - padding);
        var YMoveValue = Mathf.Clamp(transform.position.y + YPositionChange, minYonScreen + padding, 
            maxYonScreen - padding);

        transform.position = new Vector2(XMoveValue, YMoveValue);
        shootLaser();
    }

    private void shootLaser()
    {
        if (Input.GetButtonDown("Fire1"))
        {
           // Each press starts a new coroutine and keeps only its handle, which the release then
           // stops.
           FiringCoroutine = StartCoroutine(FireContinuously()); 
             
        }
   
        if (Input.GetButtonUp("Fire1"))
        {
            StopCoroutine(FiringCoroutine);
        }

    }

    IEnumerator FireContinuously()
    {          
        while (true)
        {
            // Lasers appear one unit above the ship and repeat every projectilefireperiod seconds
            // while held, ten per second at 0.1.
            GameObject Laser = Instantiate(shoot, transform.position + Vector3.up, Quaternion.identity);
            Laser.GetComponent<Rigidbody2D>().velocity = new Vector2(0, shotSpeed);
            Destroy(Laser, 5f);
            AudioSource.PlayClipAtPoint(FireSound, Camera.main.transform.position, FireVolume);
            yield return new WaitForSeconds(projectilefireperiod);
        }
    }
            

    private void OnTriggerEnter2D(Collider2D collision)
    {
        DamageDealer damageDealer = collision.GetComponent<DamageDealer>();
        if (!damageDealer || Health <= 0) { return; }
        ProcessHit(damageDealer);
    }

    private void ProcessHit(DamageDealer damageDealer)
    {
        // With the default 200 Health, two 100-damage hits bring it to 0.
        Health -= damageDealer.GetDamage();
        damageDealer.Hit();
        if (Health <= 0)
        {
            // GameOver calls Die and later switches scene. Hits after that are ignored.
            FindObjectOfType<Level>().GameOver();
        }
    }

    public void Die()
    {
        // The display is set to 0 here because HealthDisplay keeps its last value once the Player
        // is gone.
        FindObjectOfType<HealthDisplay>().Death();
        Destroy(gameObject, 0.001f);
        Destroy(Instantiate(Explosion, transform.position, Quaternion.identity), 1f);
        AudioSource.PlayClipAtPoint(DeathSound, Camera.main.transform.position, DeathVolume);
    }
}
