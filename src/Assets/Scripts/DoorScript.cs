/*
 * When the player enters this trigger, it lifts the object this script is on and wakes the enemies
 * gathered by the linked EnemyActivateScript.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour
{
    public GameObject Door;
    public GameObject EnemyWakeBox;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void RaiseDoor()
    {
        // All 20 steps run in one call, so the object jumps 20 × 0.3 = 6 units up in a single
        // frame rather than animating.
        for (int i = 0; i < 20; i++)
        {
            transform.position += new Vector3(0, 0.3f, 0);
        }

        
        EnemyWakeBox.GetComponent<EnemyActivateScript>().WakeEnemies();
    }


    private void OnTriggerEnter(Collider col)
    {
        Debug.Log("HIT WITH " + col.GetComponent<Collider>().name + "With TAG "+col.GetComponent<Collider>().tag);
        if (col.GetComponent<Collider>().tag == "Player")
        {
            RaiseDoor();
        }
    }
}
