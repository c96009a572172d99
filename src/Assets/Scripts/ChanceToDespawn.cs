using UnityEngine;

public class ChanceToDespawn : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Integer Range excludes the upper bound, so values are 0 to 4 and 0, 1 or 2 destroy: a 3
        // in 5 chance.
        int randomValue = Random.Range(0, 5);

        if (randomValue<3)
        {
            Destroy(this.gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
