/*
 * Pickup that, when a collider tagged Player enters its trigger, adds one to that object's
 * PlayerController money, plays its pickup sound and destroys itself; colliders tagged Enemy or
 * Friendly, or with any other tag, leave it in place.
 */
using UnityEngine;



//Very basic pickup item class than will be touched on destroyed adds 1 to the Player Controller money 
public class MoneyScript : MonoBehaviour
{
    private void Start()
    {

    }

    private void Update()
    {

    }

    private void OnTriggerEnter(Collider col)
    {
        Debug.Log("HIT WITH " + col.GetComponent<Collider>().name + "With TAG " + col.GetComponent<Collider>().tag);

        if(col.GetComponent<Collider>().tag== "Enemy")
        {
            return;
        }
        if (col.GetComponent<Collider>().tag == "Friendly")
        {
            return;
        }

        if (col.GetComponent<Collider>().tag == "Player")
        {
            // GetComponent on the entering collider finds PlayerController only on that collider's
            // own object, not its parents.
            col.GetComponent<PlayerController>().PlayerMoney=  col.GetComponent<PlayerController>().PlayerMoney + 1;

            col.GetComponent<PlayerController>().PickupItem.Play();

            Destroy(this.gameObject);

            return;
        }

        
    }
    


}
