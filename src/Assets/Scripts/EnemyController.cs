/*
 * Drives a tagged unit that navigates toward a target and fires bursts of projectiles at it.
 * Update either chases the current target for retargetCounterLimit frames or asks FindTarget for a
 * new one, which queries GameController by tag: Friendly hunts enemies, and Enemy hunts friendlies
 * or the player. Within AttackRange, MoveToTarget starts attackTarget, which spawns bullets,
 * repeats itself through Invoke for a burst and schedules ResetShot to allow the next burst.
 * TakeDamage lowers health and destroys the unit at zero or below.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour
{
    public Transform target;
    public int UnitHealth;
    private int CurrentHealth;
    private NavMeshAgent agent = null;
    public int AttackRange=5;
    public Transform GunTurret;
    public bool HuntPlayer = false;
    public int retargetCounterLimit = 300;
    /// <summary>
    /// Gate for HuntPlayer units: they stay idle until something sets this, such as
    /// EnemyActivateScript.WakeEnemies.
    /// </summary>
    public bool Activated = false;

    public GameObject GameController;
    public GameController gameControl;
    // Start is called before the first frame update
    void Start()
    {
        // Starting at the limit means a target assigned in the inspector is chased from the first
        // frame; otherwise the null target triggers FindTarget.
        retargetCounter = retargetCounterLimit;

        CurrentHealth = UnitHealth;
        GetReferences();

        // gameControl is only looked up when the GameController object is unassigned, so both must
        // be set together in the inspector.
        if (this.GameController == null)
        {
            this.GameController = GameObject.FindGameObjectWithTag("GameController");
            gameControl = this.GameController.GetComponent<GameController>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Units that do not hunt the player are always active; player hunters wait for Activated.
        if (HuntPlayer == false || Activated == true)
        {
            // A destroyed target compares equal to null, so FindTarget runs again; after
            // retargetCounterLimit chasing frames (300 by default), the target is also re-chosen.
            if (target != null && retargetCounter > 0)
            {

                if (this.tag == "Friendly")
                {
                    Debug.DrawLine(this.transform.position, target.position, Color.green);
                }
                else
                {
                    Debug.DrawLine(this.transform.position, target.position, Color.red);
                }

                MoveToTarget();
                retargetCounter--;
            }
            else
            {
                FindTarget();
            }
        }
    }

    void FindTarget()
    {
        // Reset first, so the counter restarts even when no target is found and target keeps its
        // old value.
        retargetCounter = retargetCounterLimit;
        // Objects with any other tag never get a target from here.
        if (this.tag == "Friendly")
        {
            Debug.Log("<color=purple>EnemyController </color>  FRIENDLY TRYING TO FIND ENEMY");
            GameObject foundTarget = gameControl.getClosestEnemy(this.transform.position);
            if (foundTarget != null)
            {
                Debug.Log("FOUND " + foundTarget);
                target = foundTarget.transform;
            }
            else
            {
                Debug.Log("<color=purple>EnemyController </color> GET TARGET FAILED " + foundTarget);
            }
        }else if (this.tag == "Enemy")
        {
            if (HuntPlayer == false)
            {
                Debug.Log("<color=purple>EnemyController </color>  ENEMY TRYING TO FIND FRIENDLY");
                GameObject foundTarget = gameControl.getClosestFriendly(this.transform.position);
                if (foundTarget != null)
                {
                    Debug.Log("FOUND " + foundTarget);
                    target = foundTarget.transform;
                }
                else
                {
                    Debug.Log("<color=purple>EnemyController </color> GET TARGET FAILED " + foundTarget);
                }
            }
            else
            {
                Debug.Log("<color=purple>EnemyController </color>  ENEMY TRYING TO FIND PLAYER");
                GameObject foundTarget = GameObject.FindGameObjectWithTag("Player");
                if (foundTarget != null)
                {
                    Debug.Log("FOUND " + foundTarget);
                    target = foundTarget.transform;
                }
                else
                {
                    Debug.Log("<color=purple>EnemyController </color> GET TARGET FAILED " + foundTarget);
                }
            }


        }
    }

    void MoveToTarget()
    {

        
        agent.SetDestination(target.position);
        RotateToTarget();
        float DistToTarget = Vector3.Distance(transform.position, target.position);
        if (DistToTarget < AttackRange)
        {
            //Attack the Target
            if (readyToShoot && !reloading && bulletsLeft > 0)
            {
                // bulletsShot counts shots within one burst, so it restarts before each burst.
                bulletsShot = 0;
                attackTarget();
            }
        }
    }

    void RotateToTarget()
    {
        Vector3 direction = target.position - transform.position;
        // Only the turret rotates; the body's facing is left to the NavMeshAgent.
        Quaternion rotation = Quaternion.LookRotation(direction, Vector3.up);
        GunTurret.transform.rotation = rotation;
    }

    void GetReferences()
    {
        agent = GetComponent<NavMeshAgent>();
    }

    private int bulletsLeft, bulletsShot;

    public bool allowInvoke = true;

    public Camera fpsCam;
    public Transform attackPoint;
    public GameObject muzzleFlash;

    private int retargetCounter;

    private bool shooting, readyToShoot, reloading;

    public Weapon weapon;

    /// <summary>
    /// Awake runs before Start, so the magazine is full before any Update can shoot.
    /// </summary>
    private void Awake()
    {
        //make sure magazine is full
        bulletsLeft = weapon.magazineSize;
        readyToShoot = true;
    }

    void attackTarget()
    {
        // Cleared here and restored only by ResetShot, so MoveToTarget cannot start a new burst in
        // between.
        readyToShoot = false;

        //Find the exact hit position using a raycast
        Ray ray = fpsCam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0)); //Just a ray through the middle of your current view
        RaycastHit hit;

        //check if ray hits something
        Vector3 targetPoint;
        if (Physics.Raycast(ray, out hit))
        {
            targetPoint = ray.GetPoint(75);
        }
        else
        {
            targetPoint = ray.GetPoint(75); //Just a point far away from the player
        }

        //Calculate direction from attackPoint to target
        Vector3 directionWithoutSpread = targetPoint - attackPoint.position;

        //Calculate spread
        float x = Random.Range(-weapon.spread, weapon.spread);
        // Spread is added on world X and Y, not relative to the shot direction, so its effect
        // varies with the direction faced.
        float y = Random.Range(-weapon.spread, weapon.spread);

        //Calculate new direction with spread
        Vector3 directionWithSpread = directionWithoutSpread + new Vector3(x, y, 0); //Just add spread to last direction

        //Instantiate bullet/projectile
        GameObject currentBullet = Instantiate(weapon.bullet, attackPoint.position, Quaternion.identity); //store instantiated bullet in currentBullet
        //Rotate bullet to shoot direction
        currentBullet.transform.forward = directionWithSpread.normalized;

        //Add forces to bullet
        currentBullet.GetComponent<Rigidbody>().AddForce(directionWithSpread.normalized * weapon.shootForce, ForceMode.Impulse);

        //Instantiate muzzle flash, if you have one
        if (muzzleFlash != null)
        {
            Instantiate(muzzleFlash, attackPoint.position, Quaternion.identity);
        }
        bulletsLeft--;
        bulletsShot++;

        //Invoke resetShot function (if not already invoked), with your timeBetweenShooting
        if (allowInvoke)
        {
            // allowInvoke ensures only the first shot of a burst schedules ResetShot. For example,
            // with bulletsPerTap 3, shots fire at 0, timeBetweenShots and twice that; bulletsShot
            // reaching 3 ends the burst, and one ResetShot re-enables firing after
            // timeBetweenShooting.
            Invoke(nameof(ResetShot), weapon.timeBetweenShooting);
            allowInvoke = false;
        }

        //if more than one bulletsPerTap make sure to repeat shoot function
        if (bulletsShot < weapon.bulletsPerTap && bulletsLeft > 0)
        {
            Invoke(nameof(attackTarget), weapon.timeBetweenShots);
        }
    }

    private void ResetShot()
    {
        //Allow shooting and invoking again
        readyToShoot = true;
        allowInvoke = true;
    }

    void CheckHealth()
    {
        if (CurrentHealth <= 0)
        {
            Debug.Log("ENEMY DEAD");
            Destroy(this.gameObject);
        }
    }

    public void TakeDamage(int DamageToTake)
    {
        // There is no lower bound, so health may go negative; CheckHealth destroys the unit at
        // zero or below.
        CurrentHealth -= DamageToTake;
        CheckHealth();
    }
}
