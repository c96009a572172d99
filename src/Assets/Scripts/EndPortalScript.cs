/*
 * Acts as the level exit: when the player touches this trigger, it tells the scene's
 * GameController that the level was beaten, which starts the floor rebuild.
 */
using UnityEngine;

public class EndPortalScript : MonoBehaviour
{
    public GameObject GameController;
    public GameController gameControl;

    void Start()
    {
        // gameControl is looked up only when the GameController object was not assigned, so an
        // inspector-assigned object needs gameControl set as well.
        if (this.GameController == null)
        {
            this.GameController = GameObject.FindGameObjectWithTag("GameController");
            gameControl = this.GameController.GetComponent<GameController>();
        }
    }

    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider col)
    {
        Debug.Log("HIT WITH " + col.GetComponent<Collider>().name + "With TAG " + col.GetComponent<Collider>().tag);
        if (col.GetComponent<Collider>().tag == "Player")
        {
            
            PlayerWonLevel();
        }
    }

    private void PlayerWonLevel()
    {
        gameControl.PlayerBeatLevel();
    }
}
