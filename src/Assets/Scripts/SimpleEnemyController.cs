using UnityEngine;
using UnityEngine.AI;

//Currenty Simple Enemy to have basic tank enemy logic for movement,attack logic,health
//Checks game states
//simply provides basic logic to continue to build upon level and leaves opportunity to build most logic
//again from simple to complex based on player or payer action
public class SimpleEnemyController : MonoBehaviour
{
    //Animator attached to model in child position attached to enemy gameobject instance
    public Animator ModelAnimator;
    //Navmesh agent used for movement
    NavMeshAgent agent = null;

    //target to chase navigation point, in this game it is game controller navigation point
    //set to point to player and not a predefined waypoint
    Transform target;

    //Turret which holds gun and attack point so does not rotate in the same regard as turret,should be change to a tower
    //function to make game flow simpler
    public Transform GunTurret;

    //Attackpoint attached to object in scene, is used to find world position to shoot bullets at player
    //in this case with random spread, should be change to single shot accurate shot and cannot hit player without being in 
    //a straight line but cna miss
    public Transform attackPoint;

    //Enemy Rules can be assigned in inspector
    //Health when instantiated, attack range distance in which enemy might shoot at player
    //Weapon Debug attack delay timer
    public int UnitHealth;
    private int CurrentHealth;
    public int AttackRange = 5;
    public int MeleeRange=0;
    public float WeaponShotDelay=1;

    private bool Alive = true;
    public bool Activated=false;

    //GameController Game Object in scene will be called for reference again
    public GameObject GameController;

    //referes to GameController script
    public GameController gameControl;


    public Weapon weapon;
    public bool allowInvoke = true;

    //Tracking bullets left,not really needed as enemy cannot reload(they are already reloaded when maflunctioned)
    int bulletsLeft, bulletsShot;

    //Reference to camera
    public Camera fpsCam;

    //Muzzle Flash GameObject
    public GameObject muzzleFlash;

    //Different enemy sounds
    public AudioSource MeatHit;
    public AudioSource SpitSound;
    public AudioSource Groan1Sound;
    public AudioSource Groan2Sound;

    //logic for tracking weapon state
    bool shooting, readyToShoot, reloading;
    private bool PlayerInShootingRange = false;
    private bool PlayerInMeleeRange = false;
    /// <summary>
    /// Awake has already run FindTarget. The agent is first fetched here, before any Update uses
    /// it.
    /// </summary>
    private void Start()
    {
        //Find the animator so no possible need for refernce drag n drop
        ModelAnimator = GetComponentInChildren<Animator>();

        if (ModelAnimator == null)
        {
            Debug.Log("Cannot Find Animator");
        }
        else
        {
        }

        CurrentHealth = UnitHealth;

        //Get your props
        GetReferences();

        //find game controler and set reference
        if (GameController == null)
        {
            GameController = GameObject.FindGameObjectWithTag("GameController");

            gameControl = GameController.GetComponent<GameController>();
        }
    }

    //Handles shooting weapon enemy weapons are never reloaded
    private void Awake()
    {


        // weapon must be set on the prefab. bulletsLeft never refills, so after magazineSize shots
        // the enemy stands still while the player stays in range.
        bulletsLeft = weapon.magazineSize;
        readyToShoot = true;

        //In Rare circmustances, lose control above until compiles if no target is found and enemy doesn't move
        //Due to MonoBehvaior not activted from script
        if (target == null)
        {
            // The player must exist when this enemy wakes. target is looked up only here, and the
            // range check dereferences it every active frame.
            FindTarget();
        }
    }

    //Moves towards the player or attacks them depending on range
    private void Update()
    {
        if (Alive)
        {
            // Activated starts false and this class never sets it, so it must be set from outside.
            if (Activated)
            {
                CheckState();
                //If player is close enough to start trying to kill them use weapon first
                if (PlayerInShootingRange)
                {
                    // Inside melee range no movement or attack call is made.
                    if (PlayerInMeleeRange)
                    {
                    }
                    else
                    {
                        //stop moving
                        //turn to look at player
                        //shoot, rinse repeat
                        StopMoving();
                        ModelAnimator.SetBool("IsWalking", false);
                        if (readyToShoot && !reloading && bulletsLeft > 0)
                        {
                            RotateToTarget();

                            bulletsShot = 0;

                            RandomSoundPitch();
                            SpitSound.Play();

                            // Set before the delayed attack so only one attack is ever scheduled.
                            // It stays false until ResetShot.
                            readyToShoot = false;
                            // The bullet leaves one second after the wind-up, and attackTarget
                            // clears the Attacked trigger when it fires.
                            Invoke("attackTarget", 1);
                            ModelAnimator.SetTrigger("Attacked");
                        }
                    }


                }
                else
                {
                    //move towards player as they are out of range
                    if (readyToShoot)
                    {
                        MoveToTarget();
                    }

                }
            }
            else
            {
                //not activated meaning  player is not within range so stay still
            }
        }
       


    }

    //Get the target will/should always be the player as they are always active once spawned
    //Should make enemies single point spawn in better positions, currently they mostly spawn wherever map spawns player
    private void FindTarget()
    {

        // Only objects tagged Enemy get a target. Any other tag leaves target null.
        if (tag == "Enemy")
        {
            Debug.Log("<color=purple>EnemyController </color>  ENEMY TRYING TO FIND PLAYER");

            //Change tag player in scene or here to change target test enemy 
            GameObject player = GameObject.FindGameObjectWithTag("Player");

            if (player != null)
            {
                Debug.Log("FOUND " + player);
                target = player.transform;
            }
            else
            {
                Debug.Log("<color=purple>EnemyController </color> GET TARGET FAILED " + player);
            }
        }

    }


    private void StopMoving()
    {
        // Setting the destination to its own position halts the agent without disabling it.
        agent.SetDestination(transform.position);
    }

    private void MoveToTarget()
    {
        ModelAnimator.SetBool("IsWalking", true);
        agent.SetDestination(target.position);
        RotateToTarget();
    }


    private void CheckState()
    {
        //Get distance between enemy and player
        //evaulate which range how close they are
        float distanceToTarget = GetDistanceToTarget();

        // The comparisons are strict, so a player exactly at AttackRange is out of range. With the
        // default MeleeRange of 0, melee is never true.
        if (distanceToTarget < AttackRange)
        {
            if ( distanceToTarget < MeleeRange)
            {
                PlayerInMeleeRange = true;
            }
            else
            {
                PlayerInMeleeRange = false;
            }
            PlayerInShootingRange = true;
        }
        else
        {
            PlayerInShootingRange = false;
        }

        // Values run from 0 to 999, so each groan has a 1 in 1000 chance per frame. At 60 fps that
        // is about once every 17 s each.
        int RandomGroan = Random.Range(0, 1000);
        if(RandomGroan==99)
        {
            RandomSoundPitch();
            Groan1Sound.Play();
        }
        else if(RandomGroan == 999)
        {
            RandomSoundPitch();
            Groan2Sound.Play();
        }
     
    
    }

    private float GetDistanceToTarget()
    {
        return Vector3.Distance(transform.position, target.transform.position);
    }


    private void attackTarget()
    {

        readyToShoot = false;

        // The aim comes from the centre of fpsCam's view, not from target's position, so the shot
        // follows whichever camera is assigned.
        Ray ray = fpsCam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        RaycastHit hit;

        Vector3 targetPoint;
        if (Physics.Raycast(ray, out hit))
        {
            targetPoint = ray.GetPoint(75);
        }
        else
        {
            targetPoint = ray.GetPoint(75);
        }

        Vector3 directionWithoutSpread = targetPoint - attackPoint.position;

        float x = UnityEngine.Random.Range(-weapon.spread, weapon.spread);
        float y = UnityEngine.Random.Range(-weapon.spread, weapon.spread);

        Vector3 directionWithSpread = directionWithoutSpread + new Vector3(x, y, 0);


        GameObject currentBullet = Instantiate(weapon.bullet, attackPoint.position, Quaternion.identity);
        currentBullet.transform.forward = directionWithSpread.normalized;

        currentBullet.GetComponent<Rigidbody>().AddForce(directionWithSpread.normalized * weapon.shootForce, ForceMode.Impulse);


        if (muzzleFlash != null)
        {
            Instantiate(muzzleFlash, attackPoint.position, Quaternion.identity);
        }
            


        bulletsLeft--;
        bulletsShot++;


        ModelAnimator.ResetTrigger("Attacked");

        if (allowInvoke)
        {
            Invoke("ResetShot", weapon.timeBetweenShooting);
            allowInvoke = false;
        }

       
        // Follow-up burst shots call attackTarget directly, skipping the wind-up, the sound and
        // the one-second delay.
        if (bulletsShot < weapon.bulletsPerTap && bulletsLeft > 0)
            Invoke("attackTarget", weapon.timeBetweenShots);
    }


    //Allows the enemy to shoot again
    private void ResetShot()
    {
        readyToShoot = true;
        allowInvoke = true;


    }

    //Ran from an outside source, used to deem unit as dead, and performs logic directly inside
    //Run an animation(issue) destroy double script issue,then destroy script to save performance
    private void CheckHealth()
    {
        // Alive false stops Update. Colliders are destroyed so the corpse no longer blocks or
        // receives hits, but the object itself remains.
        if (CurrentHealth <= 0)
        {
            Debug.Log("ENEMY DEAD");
            StopMoving();

            ModelAnimator.SetTrigger("Died");
            Alive = false;
            // GetComponentsInChildren includes colliders on this object too.
            Collider[] cs = GetComponentsInChildren<Collider>();

            foreach (Collider c in cs)
            {
                Destroy(c);
            }

            
        }

    }

    //Overide function that harms the enemy then checks health
    public void TakeDamage(int DamageToTake)
    {

        RandomSoundPitch();
        MeatHit.Play();

        CurrentHealth = CurrentHealth - DamageToTake;

        CheckHealth();
    }

    //Randomizes pitch of groans enemy does 
    private void RandomSoundPitch()
    {
        // MeatHit's pitch decides for all four sources. Inside (0.7, 1) they drift by up to ±0.02
        // per call, and outside it all reset to 0.798–0.802.
        if (MeatHit.pitch < 1 && MeatHit.pitch > 0.7f)
        {
            float pitchShift = UnityEngine.Random.Range(-0.02f, 0.02f);
            MeatHit.pitch += pitchShift;
            SpitSound.pitch += pitchShift;
            Groan1Sound.pitch += pitchShift;
            Groan2Sound.pitch += pitchShift;

        }
        else
        {
            float pitch = 0.8f + UnityEngine.Random.Range(-0.002f, 0.002f);
            MeatHit.pitch =pitch;
            SpitSound.pitch = pitch;
            Groan1Sound.pitch = pitch;
            Groan2Sound.pitch = pitch;
        }

    }

    //Rotates towards target this can be clamped/changed 
    private void RotateToTarget()
    {

        Vector3 direction = target.position - transform.position;

        // The direction includes any height difference, so the enemy tilts up or down toward a
        // higher or lower player.
        Quaternion toRotation = Quaternion.LookRotation(direction, Vector3.up);

        transform.rotation = toRotation;
    }



    //Helper Function for basic setups
    private void GetReferences()
    {
        agent = GetComponent<NavMeshAgent>();
    }
}
