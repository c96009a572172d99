using UnityEngine;

//Spawns a number of units at this position on a repeating timer
public class SpawnScript : MonoBehaviour
{
    public float countdown = 1f;
    public int SpawnAmount=1;
    public GameObject Spawn;

    // Start is called before the first frame update
    void Start()
    {
        // The first spawn comes after 5 s, then every countdown seconds. countdown is read once
        // here, so later edits do not change the rate.
        InvokeRepeating("SpawnUnit", 5f, countdown);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void SpawnUnit()
    {
        for(int i=0; i<SpawnAmount;i++)
        {
            // Units are spaced 2 units apart along world x. For example, 3 units land at +0, +2
            // and +4.
            Instantiate(Spawn, transform.position + new Vector3((i * 2f), 0f, 0f), Quaternion.identity);
        }
       
    }
}
