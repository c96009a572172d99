using UnityEngine;

//Handles mouse controlls and is attached to main camera
public class MouseHandler : MonoBehaviour
{
    private Camera cam;
    public GameObject Player;

    //Mouse speed controls
    public float horizontalSpeed = 1f;
    public float verticalSpeed = 1f;

    //Camera positioning holders
    private float xRotation = 0;
    private float yRotation = 0f;

    //Game Controller Game Object
    public GameObject GameController;

    //Game Control Script Reference
    public GameController gameControl;
    private void Start()
    {
        cam = Camera.main;

        // gameControl is looked up only when GameController is unassigned. An assigned
        // GameController needs gameControl assigned too.
        if (GameController == null)
        {
            GameController = GameObject.FindGameObjectWithTag("GameController");

            gameControl = GameController.GetComponent<GameController>();
        }
    }

    //If game not paused uses horizontal and vertical mouse speed then ovverrides them
    //based on X and Y axis rotations
    void Update()
    {
        if (!gameControl.GamePaused)
        {
            //Rotation if statements get input for mouse controls
            float mouseX = Input.GetAxis("Mouse X") * horizontalSpeed;
            float mouseY = Input.GetAxis("Mouse Y") * verticalSpeed;

            yRotation += mouseX;
            xRotation -= mouseY;
            // Pitch is clamped to ±90 degrees so the view cannot flip. Yaw is unbounded and keeps
            // accumulating.
            xRotation = Mathf.Clamp(xRotation, -90f, 90f);

            // The camera takes pitch and yaw, the player only yaw, so the body stays upright and
            // moves along its yaw.
            cam.transform.eulerAngles = new Vector3(xRotation, yRotation, 0);
            Player.transform.eulerAngles = new Vector3(0, yRotation, 0);
        }


    }
}
