using System.Linq;
using UnityEngine;
using Xunit;

//The rules and branches that the jobs rest on, by script
public class RuleTests
{
    [Fact]
    public void GunSpendsOnlyTheAmmoPoolOfItsWeapon()
    {
        Game.Start();
        GunScript gun = Game.Gun;
        // Local function builds a fresh array from the four pool fields each time it is called, so
        // each before/after pair holds separate snapshots.
        int[] Pools() => new[] { gun.bulletsLeft_Small, gun.bulletsLeft_Shotgun, gun.bulletsLeft_SMG, gun.bulletsLeft_Large };
        // Index order matches Pools(), so entry i is the expected drop for weapon i + 1.
        int[] bulletsPerTap = { 1, 3, 1, 1 };
        for (int i = 0; i < 4; i++)
        {
            int[] before = Pools();
            Host.Play("Weapon" + (i + 1));
            Host.Play("Fire1");
            Host.Play("20");
            // Select passes each entry's index as pool, so only the selected weapon's pool should
            // fall; for i = 1, the shotgun pool drops by 3 and the other three must stay
            // unchanged.
            Assert.Equal(before.Select((left, pool) => pool == i ? left - bulletsPerTap[i] : left), Pools());
        }
    }

    [Fact]
    public void GunFiresOncePerPressUnlessItsWeaponAllowsHolding()
    {
        Game.Start();
        GunScript gun = Game.Gun;
        Host.Play("50 Fire1");
        Assert.Equal(29, gun.bulletsLeft_Small);
        Host.Play("Weapon3");
        Host.Play("60 Fire1");
        Assert.Equal(56, gun.bulletsLeft_SMG);
    }

    [Fact]
    public void GunRayDamagesOnlyWhatIsOnLayer6()
    {
        Game.Start();
        SimpleEnemyController[] enemies = Object.FindObjectsOfType<SimpleEnemyController>();
        enemies[0].transform.position = new Vector3(0, 1, -24);
        enemies[1].transform.position = new Vector3(0, 1, -36);
        // Layer 0 takes this enemy off layer 6, so the second shot must not start its MeatHit
        // sound.
        enemies[1].gameObject.layer = 0;
        Host.Play("Weapon4");
        Host.Play("Fire1");
        Assert.True(enemies[0].MeatHit.isPlaying);
        Host.Play("Mouse X=180");
        Host.Play("20");
        Host.Play("Fire1");
        Assert.False(enemies[1].MeatHit.isPlaying);
    }

    [Fact]
    public void BulletDamagesUnitsAndOnlyTingsOnWhatIsNeitherEnemyNorPlayer()
    {
        Game.Start();
        GameObject friendly = GameObject.FindGameObjectWithTag("Friendly");
        friendly.transform.position = new Vector3(0, 1, -24);
        Host.Play("Fire1");
        GameObject bullet = GameObject.FindGameObjectWithTag("Bullet");
        Host.Play("20");
        Assert.True(bullet.GetComponent<BulletScript>().TingHit.isPlaying);
        // The bullet must still exist after hitting the Friendly object, which is neither enemy
        // nor player.
        Assert.True(bullet != null);

        friendly.transform.position = new Vector3(50, 1, -30);
        // First throws if no EnemyController carries the Enemy tag.
        EnemyController unit = Object.FindObjectsOfType<EnemyController>().First(u => u.tag == "Enemy");
        unit.transform.position = new Vector3(0, 1, -24);
        for (int shot = 0; shot < unit.UnitHealth; shot++)
        {
            Host.Play("Fire1");
            Host.Play("20");
        }
        // Unity's overloaded == reports a destroyed object as null, so this checks that the unit
        // was removed.
        Assert.True(unit == null);
    }

    [Fact]
    public void SimpleEnemyFiresItsWeaponsBulletsPerTap()
    {
        Game.Start();
        // Single throws unless exactly one enemy's weapon fires three bullets per tap.
        SimpleEnemyController boss = Object.FindObjectsOfType<SimpleEnemyController>().Single(e => e.weapon.bulletsPerTap == 3);
        Game.MovePlayer(boss.transform.position + new Vector3(0, 0, -5));
        boss.Activated = true;
        Host.Play("81");
        // The expected HP is written as 10 minus the three bullets of one tap.
        Assert.Equal(10 - 3, Game.PlayerController.PlayerHP);
    }
}
