using UnityEngine;

//Player gun holder holds scriptable objects weapons class
public class PlayerGunHolder : MonoBehaviour
{
    /// <summary>
    /// PlayerController's number keys select indices 0 to 3, so at least four entries are needed.
    /// </summary>
    public Weapon[] PlayerWeapons;

    void Start()
    {



    }


    private void Update()
    {

    }
}
