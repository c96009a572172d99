using UnityEngine;

//Scriptable object that holds a weapon's values, read by the player's gun and by the enemies
public class Weapon : ScriptableObject
{
    //Bullet fired, ForceAmounts for shooting, and Shooting Timer settings
    public GameObject bullet;

    public float shootForce, upwardForce, timeBetweenShooting, spread, reloadTime, timeBetweenShots;
    public int magazineSize, bulletsPerTap;

    //Ammo pool the gun uses: 1 small, 2 large, 3 shotgun, 4 SMG
    public int GunAmmoClass;

    public bool allowButtonHold;

    //true shoots bullet objects, false a raycast
    public bool ShootsBulletObjects;

    //Sound played when the weapon is fired
    public AudioClip ShotSound;
}
