/*
 * Runs a projectile that counts down a frame-based lifetime. On entering a trigger, it deals 1
 * damage to an enemy or the player and destroys itself; any other contact only plays a hit sound
 * if enabled and lets it keep flying.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour
{
    public bool usingSound = false;
    public AudioSource TingHit;
    public AudioSource MeatHit;
    public int lifetime = 1000;

    private void Start()
    {
        
    }

    private void Update()
    {
        // Counts frames, not seconds, so the default 1000 lasts longer at low frame rates.
        lifetime--;
        if (lifetime <= 0)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.GetComponent<Collider>().tag == "Enemy")
        {
            // Enemy-tagged objects without an EnemyController are treated as carrying a
            // SimpleEnemyController.
            if (col.GetComponent<EnemyController>() != null)
            {
                col.GetComponent<EnemyController>().TakeDamage(1);
                if (usingSound)
                {
                    MeatHit.Play();
                }
                Destroy(this.gameObject);
            }else
            {
                col.GetComponent<SimpleEnemyController>().TakeDamage(1);
                if (usingSound)
                {
                    MeatHit.Play();
                }
                Destroy(this.gameObject);
            }

        }else if (col.GetComponent<Collider>().tag == "Player")
        {
            col.GetComponent<PlayerController>().TakeDamage(1);
            Destroy(this.gameObject);
        }
        else
        {
            if (usingSound)
            {
                TingHit.Play();
            }
        }
    }
}
