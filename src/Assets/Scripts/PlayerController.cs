using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Movement runs in FixedUpdate and weapon switching in Update. Both skip while this object's own
/// GamePaused is set.
/// </summary>
public class PlayerController : MonoBehaviour
{
    //Player Movement speed,jump speed and gravity 
    public float MovementSpeed = 1f;
    public float jumpSpeed = 8.0f;
    public float Gravity = 9.8f;
    private float velocity = 0;

    //Character Controller Obejct is attached to player object
    CharacterController characterController;

    //GunScript attached to gun that holds will change when new weapon selected
    public GunScript PlayerWeaponScript;

    //Holds gun objects that are defined by player choice at the start of the game
    //currently would default select pistol and revolver, but now these logic's are chanegd
    public PlayerGunHolder playerGunHolder;

    //FPS UI elements exist on the canvas of FPS UI Object
    public int MaxPlayerHP= 10;
    public int PlayerHP=0;
    public float PlayerMoney = 0;
    public Text _HP;
    public Text _GameDebug;

    //Item pickup sound
    public AudioSource PickupItem;

    //Next 2 Vars are part of level modes to teleport player to spawn position
    //This is to avoid CharacterController messing with player position as CC.enabled=false; Teleports to 0,0,0 after being 
    //renabled then forces teleport with another function directly after cc.enabled=false; isn't ran
    private bool NeedsToTeleport;
    private Vector3 SpawnPoint;

    //Game Pausing logic
    public bool GamePaused = false;

    void Start()
    {
        //characterController holder gets CharacterController class component attached to player
        characterController = GetComponent<CharacterController>();

        //Lock mouse so cannot be used in other window
        Screen.lockCursor = true;

        PlayerHP = MaxPlayerHP;
    }

    //gets quick weapon select values
    private void GetWeaponSelect()
    {
        if(Input.GetButtonDown("Weapon1"))
        {
            _GameDebug.text = " Pistol Selected";
            // Weapon1 to Weapon4 pick indices 0 to 3, so PlayerWeapons needs at least four
            // entries.
            PlayerWeaponScript.weapon = playerGunHolder.PlayerWeapons[0];
            PlayerWeaponScript.ReadWeaponValues();
        }
        else if(Input.GetButtonDown("Weapon2"))
        {
            _GameDebug.text = " Shotgun Selected";
            PlayerWeaponScript.weapon = playerGunHolder.PlayerWeapons[1];
            PlayerWeaponScript.ReadWeaponValues();
        }
        else if (Input.GetButtonDown("Weapon3"))
        {
            _GameDebug.text = " Submachine Gun Selected";
            PlayerWeaponScript.weapon = playerGunHolder.PlayerWeapons[2];
            PlayerWeaponScript.ReadWeaponValues();
        }
        else if (Input.GetButtonDown("Weapon4"))
        {
            _GameDebug.text = " Revolver Selected";
            PlayerWeaponScript.weapon = playerGunHolder.PlayerWeapons[3];
            PlayerWeaponScript.ReadWeaponValues();
        }
           


        
    }

    //Call this function to teleport user to another location , Useful for Player Cords on map so managagable for spawning
    //User into multiple level tiles at once without trying to change y cords of objects ,method below player movemnt is preffered
    //as it still uses chracter controller for auto movement but forces teleport
    public void MoveToPoint(Vector3 point)
    {
        SpawnPoint = point;
        NeedsToTeleport = true;
    }


    void PlayerMovement()
    {
        if(NeedsToTeleport)
        {
            //teleport player to point object is telling 
            transform.position = SpawnPoint;
            // Vertical speed is cleared so a fall in progress does not carry on after the
            // teleport. That step does no normal movement.
            velocity = 0;
            NeedsToTeleport = false;
        }
        else //normal movement control if a teleport command isn't given
        {
           
            float deltaX = Input.GetAxis("Horizontal") * MovementSpeed;
            float deltaZ = Input.GetAxis("Vertical") * MovementSpeed;
            // Axes run from -1 to 1, so diagonal input moves up to about 1.41 × MovementSpeed per
            // second.
            Vector3 movement = gameObject.transform.right * deltaX + gameObject.transform.forward * deltaZ;

            if (characterController.isGrounded)
            {
                //If player presses jump button jumpspeed is given to the object which gets 
                //overridden by gravity once they hit the ground
                if (Input.GetButton("Jump"))
                {
                    Debug.Log(" <color=yellow>Player </color> Trying to jump");

                    velocity = jumpSpeed;

                    _GameDebug.text = "";
                }
                //gravity overrides jump and brings player back to the ground
                if (velocity < -0.1f)
                {
                    // A small downward speed keeps the controller pressing into the ground, so
                    // isGrounded stays true between steps.
                    velocity = -0.1f;
                }
            }
            else if (!characterController.isGrounded)
            {
                //logic for when character jumps
                velocity -= Gravity * Time.deltaTime;
          
            }

            // Only the vertical part is replaced, so horizontal input still applies in the air.
            movement.y = velocity;


            // Speeds are in units per second because the whole vector is scaled by the step time.
            characterController.Move(movement * Time.deltaTime);
        }

    }

    private void FixedUpdate()
    {
        // This GamePaused is this object's own flag, separate from GameController.GamePaused used
        // by the gun and mouse.
        if(!GamePaused)
        {
            PlayerMovement();
        }

    }


    private void Update()
    {
        if(!GamePaused)
        {
            GetWeaponSelect();
        }


    }


   
    


    //simple death logic that disables movement stops forard momentume and displays died in _Gamedebug UI elememt
    private void PlayerDied()
    {
        _GameDebug.text = "You have Died!!"+ "       " + "You have Died!!";
        // Death only zeroes the speeds. Weapon switching still runs in Update.
        MovementSpeed = 0;
        jumpSpeed = 0;
        Debug.Log("<color=yellow>Player </color> Player Died!");
    }

    //Inverse of T.D,checks player health vs damage then sets the UI element
    private void CheckHealth()
    {
        // HP is shown as is, including negative values.
        _HP.text = PlayerHP.ToString();
        if (PlayerHP <= 0)
        {
            PlayerDied();
        }
    }
    //T.D Enemy class uses TD script

    public void TakeDamage(int DamageToTake)
    {

        // HP is not clamped to 0..MaxPlayerHP.
        PlayerHP = PlayerHP - DamageToTake;

        CheckHealth();
    }
}
