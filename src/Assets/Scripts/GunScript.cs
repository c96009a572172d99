using UnityEngine;

/// <summary>
/// Fires the equipped Weapon from the camera centre. Ammo is held per ammo class, so guns that
/// share a class draw from the same pool.
/// </summary>
public class GunScript : MonoBehaviour
{
    //Bullet, ForceAmounts for shooting, and Shooting Timer settings
    public GameObject bullet;

    public Weapon weapon;

    private float shootForce, upwardForce, timeBetweenShooting, spread, reloadTime, timeBetweenShots;
    private int magazineSize, bulletsPerTap;
    private bool allowButtonHold;



    //Tracking bullets to shoot
    public int bulletsShot;

    //Tracking bullets left, This core game used small, large, and shotgun shells
    public int bulletsLeft_Small;
    public int bulletsLeft_Large;
    public int bulletsLeft_Shotgun;
    public int bulletsLeft_SMG;

    //Gets the audio source for playing audio of the gun fired
    public AudioSource GunSound;

    //logic for tracking weapon state
    bool shooting, readyToShoot, reloading;
    public bool allowInvoke = true;

    //Reference to camera
    public Camera fpsCam;

    //Attaches to attackpoint transfom
    public Transform attackPoint;


    //Muzzle Flash GameObject
    public GameObject muzzleFlash;

    //Reference to GameController GameObject that contains a Game Control Class
    public GameObject GameController;

    //Reference to GameControl script on GameController Game Object
    public GameController gameControl;

    //Start Objects
    private void Awake()
    {
        // gameControl is looked up only when GameController was left empty. If GameController is
        // assigned in the inspector, gameControl must be assigned too, or Update dereferences
        // null.
        if (GameController == null)
        {
            // A tagged object must exist in the scene, otherwise the next line dereferences null.
            GameController = GameObject.FindGameObjectWithTag("GameController");

            gameControl = GameController.GetComponent<GameController>();
        }

        readyToShoot = true;

        
    }

    //Reads the values assgned to a weapon object and assigns them to memebr variables in this script
    public void ReadWeaponValues()
    {
        // This copies every stat again, so any IncreaseGunStat changes are lost when it runs, for
        // example on a weapon switch.
        bullet = weapon.bullet;

        shootForce = weapon.shootForce;
        upwardForce = weapon.upwardForce;
        timeBetweenShooting = weapon.timeBetweenShooting;
        spread = weapon.spread;
        reloadTime=weapon.reloadTime;
        timeBetweenShots =weapon.timeBetweenShots;
        magazineSize = weapon.magazineSize;
        bulletsPerTap=  weapon.bulletsPerTap;
        allowButtonHold = weapon.allowButtonHold;
        // The shared AudioSource gets the new clip, so the next Play uses this weapon's sound.
        GunSound.clip= weapon.ShotSound;
       
    }

    private void Start()
    {
        // Start runs after Awake, so weapon and GunSound must be assigned before the first frame.
        ReadWeaponValues();

    }

    //Every frame update allows the player to interact with the gun by firing it
    private void Update()
    {
        if (!gameControl.GamePaused)
        {
            // Input stops once HP reaches 0, but a burst shot already scheduled with Invoke still
            // fires.
            if (gameControl.Player.GetComponent<PlayerController>().PlayerHP > 0)
            {
                GetInput();
            }

        }


    }

    //Increases guns stats if denoted by magic numbers, indexes are simple enough to understand for now 
    public void IncreaseGunStat(int i = 0)
    {
        // Index 0 or any unknown index cuts the burst delay by 0.02 s, and 1 adds a bullet per
        // tap. Nothing clamps the delay, so 0.1 s reaches 0.0 after five upgrades.
        switch (i)
        {
            case 0:
                timeBetweenShots = timeBetweenShots - 0.02f;
                break;
            case 1:
                bulletsPerTap = bulletsPerTap + 1;
                break;
            default:
                timeBetweenShots = timeBetweenShots - 0.02f;
                break;

        }
    }

    //Gets input firing mode checks
    //semi auto or auto shooting
    private void GetInput()
    {
        // Hold-fire weapons try to fire every frame the button is down. Others fire only on the
        // frame it is pressed.
        if (allowButtonHold)
        {
            shooting = Input.GetButton("Fire1");
        }
        else
        {
            shooting = Input.GetButtonDown("Fire1");
        }
        ShotHandle();

    }

    //Check which weapon is being used and attempts to use ammo for that weapon if any available
    private void ShotHandle()
    {

        // GunAmmoClass 1 to 4 selects the small, large, shotgun or SMG pool. Any other value never
        // fires.
        switch (weapon.GunAmmoClass)
        {
            case 1:
                if (readyToShoot && shooting && !reloading && bulletsLeft_Small > 0)
                {
                    // Resetting the counter starts a new burst. Follow-up shots are invoked on
                    // Shoot directly, so the count carries through the burst.
                    bulletsShot = 0;
                    Shoot();
                }
                break;

            case 2:
                if (readyToShoot && shooting && !reloading && bulletsLeft_Large > 0)
                {
                    bulletsShot = 0;
                    Shoot();
                }
                break;

            case 3:
                if (readyToShoot && shooting && !reloading && bulletsLeft_Shotgun > 0)
                {
                    bulletsShot = 0;
                    Shoot();
                }
                break;
            case 4:
                if (readyToShoot && shooting && !reloading && bulletsLeft_SMG > 0)
                {
                    bulletsShot = 0;
                    Shoot();
                }
                break;

        }
    }

    //uses the sound player that attaches in the toop of the gun to play gun sound
    //then chooses how to shoot the bullet false is bullet raycast, true is bullet object
    private void Shoot()
    {
        // The sound plays once per bullet, including each shot of a burst.
        GunSound.Play();

        if(weapon.ShootsBulletObjects)
        {
            ShootBulletObject();
        }
        else
        {
            ShootBulletRay();
        }
    }

    //This function shoots a ray containing different layer and physics checks 
    //Currently mostly unused other than deciding either phsyical object or raycast is used
    //Was useful for testting and may be needed for other situations 
    private void ShootBulletRay()
    {

        // This blocks new taps until ResetShot runs timeBetweenShooting seconds later.
        readyToShoot = false;

        //Find center of ray enetering screen
        Ray ray = fpsCam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
        RaycastHit hit;

        Vector3 targetPoint;
        if (Physics.Raycast(ray, out hit))
        {
            // The aim point sits 75 units along the centre ray, and the bullet is aimed from
            // attackPoint toward it so it meets the crosshair.
            targetPoint = ray.GetPoint(75);
        }
        else
        {
            targetPoint = ray.GetPoint(75);
        } 

        Vector3 directionWithoutSpread = targetPoint - attackPoint.position;

        //you can adjust spread affecting x and y axis randomly
        float x = UnityEngine.Random.Range(-spread, spread);
        float y = UnityEngine.Random.Range(-spread, spread);

        // Spread is added in world x and y to a vector about 75 long. With attackPoint near the
        // camera, a spread of 1.5 bends the shot a little over 1 degree.
        Vector3 directionWithSpread = directionWithoutSpread + new Vector3(x, y, 0);

        // Only colliders on layer 6 are tested.
        int layerMask = (1 << 6) ;//Only checks for anything in layer 6

        // This ray starts at this transform, while the bullet below spawns at attackPoint.
        if (Physics.Raycast(transform.position, directionWithSpread,out RaycastHit hit_2 ,Mathf.Infinity,layerMask))
        {
            Debug.Log("Did Hit    "+ hit_2.collider.gameObject.tag);
            if (hit_2.collider.gameObject.tag == "Enemy")
            {
                Debug.DrawRay(transform.position, directionWithSpread * hit_2.distance, Color.red, 1);

                if(hit_2.collider.gameObject.GetComponent<SimpleEnemyController>() !=null)
                {
                    Debug.Log("Found EnemyController    "+ hit_2.collider.gameObject.tag);
                    // The hitscan hit always deals 1 damage. A physical bullet is still spawned
                    // below.
                    hit_2.collider.gameObject.GetComponent<SimpleEnemyController>().TakeDamage(1);
                }
            }
            else
            {
                Debug.DrawRay(transform.position, directionWithSpread * hit_2.distance, Color.yellow, 1);
            }
            
        }
        else //shows ray stopped if nothing hit
        {
            Debug.DrawRay(transform.position, directionWithSpread * 1000, Color.white, 1);
            Debug.Log("Did not Hit");
        }

        
       


        //Instantiate bullet/projectile
        GameObject currentBullet = Instantiate(bullet, attackPoint.position, Quaternion.identity); //store instantiated bullet in currentBullet
        currentBullet.transform.forward = directionWithSpread.normalized; //Rotate bullet to shoot direction

        //Add forces to bullet
        currentBullet.GetComponent<Rigidbody>().AddForce(directionWithSpread.normalized * shootForce, ForceMode.Impulse);
        
        if(muzzleFlash!=null)
        {
            Instantiate(muzzleFlash, attackPoint.position, Quaternion.identity);
        }
    
        // Ammo is read from the pool of the current class, decremented locally, and written back
        // at the end.
        int bulletsRemaining = GetBulletsLeft();

        bulletsRemaining--;
        bulletsShot++;

        //Invoke resetShot Function(if not already invoked)
        if (allowInvoke)
        {
            // allowInvoke keeps only one ResetShot pending per burst, so the tap cooldown counts
            // from the burst's first shot.
            Invoke("ResetShot", timeBetweenShooting);
            allowInvoke = false;
        }

        //If more than one bulletpersTap make sure to repeat shoot function
        if (bulletsShot < bulletsPerTap && bulletsRemaining > 0)
            Invoke("Shoot", timeBetweenShots);

       // The invoked follow-up Shoot reads the pool again when it runs, so this write is in place
       // by then.
       SetBulletsLeft(bulletsRemaining);
    }

    //Subtract bullets shot from ammo pool
    private void SetBulletsLeft( int b)
    {
        // Classes outside 1 to 4 write nothing.
        switch (weapon.GunAmmoClass)
        {
            case 1:
                bulletsLeft_Small=b;
                break;
            case 2:
                bulletsLeft_Large = b;
                break;
            case 3:
                bulletsLeft_Shotgun = b;
                break;
            case 4:
                bulletsLeft_SMG = b;
                break;

        }

    }

    //returns ammo for that particular gun class (If Player picks up shotgun shells then the shotgun fires those)
    private int GetBulletsLeft()
    {

        // Classes outside 1 to 4 fall back to the small pool.
        switch (weapon.GunAmmoClass)
        {
            case 1:
                return bulletsLeft_Small;

            case 2:
                return bulletsLeft_Large;

            case 3:
                return bulletsLeft_Shotgun;

            case 4:
                return bulletsLeft_SMG;

            default:
                return bulletsLeft_Small;

        }
    }

    //Instantiates a bullet gameobject for physically traveling bullets
    private void ShootBulletObject()
    {
        // Same aiming as ShootBulletRay, but with no hitscan damage. Only the spawned bullet can
        // hit.
        readyToShoot = false;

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

        float x = UnityEngine.Random.Range(-spread, spread);
        float y = UnityEngine.Random.Range(-spread, spread);

        Vector3 directionWithSpread = directionWithoutSpread + new Vector3(x, y, 0);


        GameObject currentBullet = Instantiate(bullet, attackPoint.position, Quaternion.identity);
        currentBullet.transform.forward = directionWithSpread.normalized;

        // The bullet prefab must have a Rigidbody. An impulse applies the whole shootForce at
        // once.
        currentBullet.GetComponent<Rigidbody>().AddForce(directionWithSpread.normalized * shootForce, ForceMode.Impulse);
        int bulletsRemaining = GetBulletsLeft();


        if (muzzleFlash != null)
        {
            Instantiate(muzzleFlash, attackPoint.position, Quaternion.identity);
        }
            
     


        bulletsRemaining--;
        bulletsShot++;
    
        if (allowInvoke)
        {
            Invoke("ResetShot", timeBetweenShooting);
            allowInvoke = false;
        }

        // The burst continues while bulletsShot < bulletsPerTap and ammo remains. For example, 3
        // per tap with 2 rounds left fires 2.
        if (bulletsShot < bulletsPerTap && bulletsRemaining > 0)
            Invoke("Shoot", timeBetweenShots);


        SetBulletsLeft(bulletsRemaining);
    }

    //Allow player to shoot again after each shot
    private void ResetShot()
    {
        // Clearing allowInvoke lets the next tap schedule its own cooldown.
        readyToShoot = true;
        allowInvoke = true;


    }


    //Reload logic
    private void Reload()
    {
        // reloading blocks ShotHandle for reloadTime seconds. Ammo counts are not changed.
        reloading = true;
        Invoke("ReloadFinished", reloadTime);
    }

    private void ReloadFinished()
    {
        reloading = false;
    }

}
