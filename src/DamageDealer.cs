/*
 * Holds damage for whatever it strikes; Hit removes the carrying object.
 */
using UnityEngine;

public class DamageDealer : MonoBehaviour
{
    [SerializeField] private int Damage = 100;

    public int GetDamage()
    {

        return Damage;
    }

    public void Hit()
    {

        Destroy(gameObject);
    }

    
}
