/*
 * Acts as the central scene controller: it caches the Enemy- and Friendly-tagged objects for
 * nearest-target queries, mirrors the player's ammunition and gold into UI texts each frame, and
 * handles pause, restart and quit. Level progression runs in two steps: PlayerBeatLevel deletes
 * the current tiles and raises FinishedCurrentFloor, then the next Update with a known player
 * calls RebuildLevel. RebuildLevel builds a map sized by level count and moves the player to the
 * spawn point. Nearest-target lookups refresh the caches whenever they find nothing or hit an
 * exception.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// These are snapshots taken by updateLists; objects spawned or destroyed later are not
    /// reflected until the next refresh.
    /// </summary>
    private GameObject[] EnemyObjects;
    private List<GameObject> EnemyObjectsList;
    private GameObject[] FriendlyObjects;
    private List<GameObject> FriendlyObjectsList;
    public GameObject Player = null;

    public Text _GameDebug;

    public Text _PlayerSmallBulletsLeft;
    public Text _PlayerLargeBulletsLeft;
    public Text _PlayerShotgunBulletsLeft;
    public Text _PlayerSMGBulletsLeft;

    public Text _PlayerGold;

    public GameObject LevelSpawner;
    public GameObject SpawnPoint;
    public GameObject MenuScreen;
    public LevelBuilderSCript levelSpawner;

    private bool FinishedCurrentFloor = false;
    public bool GamePaused = false;
    private int LevelBeatCount = 0;

    // Start is called before the first frame update
    void Start()
    {
        updateLists();
    }

    void Update()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            PauseButtonPressed();
        }

        // The player is searched for by tag every frame until found, and HUD updates and level
        // rebuilds wait until then.
        if (Player == null)
        {
            Player = GameObject.FindGameObjectWithTag("Player");
            Debug.Log("<color=red>GameController </color> Trying to find PLAYER");
        }
        else
        {
            _PlayerSmallBulletsLeft.text = Player.GetComponentInChildren<GunScript>().bulletsLeft_Small.ToString();
            _PlayerLargeBulletsLeft.text = Player.GetComponentInChildren<GunScript>().bulletsLeft_Large.ToString();
            _PlayerShotgunBulletsLeft.text = Player.GetComponentInChildren<GunScript>().bulletsLeft_Shotgun.ToString();
            _PlayerSMGBulletsLeft.text = Player.GetComponentInChildren<GunScript>().bulletsLeft_SMG.ToString();
            _PlayerGold.text = Player.GetComponentInChildren<PlayerController>().PlayerMoney.ToString();

            if (FinishedCurrentFloor)
            {
                RebuildLevel();
            }
        }
    }


    public void PauseButtonPressed()
    {
        if (GamePaused)
        {
            MenuScreen.SetActive(false);
            GamePaused = false;
            // Time.timeScale 0 freezes time-scaled updates, physics and Invoke timers, such as the
            // enemy shot resets, until unpaused.
            Time.timeScale = 1f;
            // The cursor is locked during play and freed while paused so the menu can be clicked.
            Screen.lockCursor = true;
            Player.GetComponent<PlayerController>().GamePaused = false;
        }
        else
        {
            MenuScreen.SetActive(true);
            GamePaused = true;
            Time.timeScale = 0f;
            Screen.lockCursor = false;
            Player.GetComponent<PlayerController>().GamePaused = true;
        }
    }

    public void Restart()
    {
        MenuScreen.SetActive(false);
        GamePaused = false;
        // timeScale is static and survives a scene load, so it must be restored before reloading
        // or the new scene would start frozen.
        Time.timeScale = 1f;
        Screen.lockCursor = true;
        Player.GetComponent<PlayerController>().GamePaused = false;
        // Reloads the currently loaded scene from scratch.
        Application.LoadLevel(Application.loadedLevel);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void ClearDebugList()
    {
        _GameDebug.text = "";
    }


    private void updateLists()
    {
        // Only Enemy and Friendly tags are cached; the player is found separately.
        EnemyObjects = GameObject.FindGameObjectsWithTag("Enemy");
        EnemyObjectsList = new List<GameObject>();

        FriendlyObjects = GameObject.FindGameObjectsWithTag("Friendly");
        FriendlyObjectsList = new List<GameObject>();
    }

    public GameObject getClosestEnemy(Vector3 UnitPosition)
    {
        try
        {
            Debug.Log("<color=red>GameController </color> Trying to find closest ENEMY");
            _GameDebug.text = _GameDebug.text + " \n FRIENDLY UNIT AT " + UnitPosition + " TRYING TO FIND ENEMY WITH LISTLENGHT " + EnemyObjects.Length;
            // Starting at 999 means anything 999 units or farther away is never chosen and yields
            // null.
            float distanceToTarget = 999; //Magic number, because it has to be larger than our check.
            int count = 0, chosenTarget = -1;
            foreach (GameObject enemy in EnemyObjects)
            {
                float currentTargetDist = Vector3.Distance(UnitPosition, enemy.transform.position);
                // Strict less-than keeps the first of equally distant objects in array order.
                if (currentTargetDist < distanceToTarget)
                {
                    chosenTarget = count;
                    distanceToTarget = currentTargetDist;
                }
                Debug.LogWarning("<color=red>GameController </color> Enemy Checking Distance for " + enemy + " AT COUNT " + count + " AND GOT " + currentTargetDist + "    THE CURRENT LOWEST IS " + distanceToTarget + " THE LIST LENGTH IS " +EnemyObjects.Length);
                count++;
            }

            // chosenTarget stays -1 for an empty array or when no object is in range.
            if (chosenTarget > -1)
            {
                _GameDebug.text = _GameDebug.text + " \n FOUND " + EnemyObjects[chosenTarget];
                return EnemyObjects[chosenTarget];
            }
            else
            {
                Debug.Log("<color=red>GameController </color> No Target Found");
                _GameDebug.text = _GameDebug.text + " \n /n `n CANNOT FIND TARGET FROM ENEMYLIST";
                // Refreshing here lets the caller, whose target stays unset, find newly tagged
                // objects on its next try.
                updateLists();
                return null;
            }
        }
        catch (MissingReferenceException)
        {
            // A destroyed object in the stale array throws when its transform is read, so the
            // arrays are refreshed and null is returned for this call.
            Debug.Log("<color=red>GameController </color> Hit Exeption, Rebuilding Lists");
            _GameDebug.text = _GameDebug.text + " \n /n `n HIT MISSING REFERENCE EXCEPTION, REBUILDING ENEMYLIST";
            updateLists();
            return null;
        }
        catch (System.Exception e)
        {
            Debug.Log("<color=red>GameController </color> Hit Exeption, Rebuilding Lists");
            _GameDebug.text = _GameDebug.text + " \n /n `n HIT EXCEPTION "+e+", REBUILDING ENEMYLIST";
            updateLists();
            return null;
        }
    }

    public GameObject getClosestFriendly(Vector3 UnitPosition)
    {
        try
        {
            Debug.Log("<color=red>GameController </color> Trying to find closest FRIENDLY");
            float distanceToTarget = 999; //Magic number, because it has to be larger than our check.
            int count = 0, chosenTarget = -1;
            // Same nearest search as getClosestEnemy, without debug text; it catches only
            // MissingReferenceException, so other exceptions reach the caller.
            foreach (GameObject friend in FriendlyObjects)
            {
                float currentTargetDist = Vector3.Distance(UnitPosition, friend.transform.position);
                if (currentTargetDist < distanceToTarget)
                {
                    chosenTarget = count;
                    distanceToTarget = currentTargetDist;
                }
                count++;
            }


            if (chosenTarget > -1)
            {
                return FriendlyObjects[chosenTarget];
            }
            else
            {
                Debug.Log("<color=red>GameController </color> No Target Found");
                _GameDebug.text = _GameDebug.text + " \n /n `n CANNOT FIND TARGET FROM FRIENDLYLIST";
                updateLists();
                return null;
            }
        }
        catch (MissingReferenceException)
        {
            Debug.Log("<color=red>GameController </color> Hit Exeption, Rebuilding Lists");
            updateLists();
            return null;
        }
    }

    public void PlayerBeatLevel()
    {
        Debug.Log("<color=red>GameController </color> LEVELBUILD Starting");
        Debug.Log("<color=red>GameController </color> LEVELBUILD Moved Player");
        // Tiles are deleted now, but the new map is built on a later Update, and only once Player
        // is known.
        levelSpawner.DeleteTiles();
        Debug.Log("<color=red>GameController </color> LEVELBUILD Deleted Tiles");
        FinishedCurrentFloor = true;
        // Counted before the rebuild, so the first rebuild sees 1.
        LevelBeatCount++;
        _GameDebug.text = _GameDebug.text + " \n Entering Level " + LevelBeatCount;
    }

    private void RebuildLevel()
    {
        // Map size by levels beaten: counts 1 to 3 build size 9, 4 builds 16, and 5 or more build
        // 25.
        if (LevelBeatCount < 4)
        {
            levelSpawner.BuildMap(9);
            _GameDebug.text = _GameDebug.text + " \n Map Size: 9 ";
        }else if (LevelBeatCount < 5)
        {
            levelSpawner.BuildMap(16);
            _GameDebug.text = _GameDebug.text + " \n Map Size: 16 ";
        }
        else if (LevelBeatCount < 6)
        {
            levelSpawner.BuildMap(25);
            _GameDebug.text = _GameDebug.text + " \n Map Size: 25 ";
        }
        else
        {
            levelSpawner.BuildMap(25);
            _GameDebug.text = _GameDebug.text + " \n Map Size: 25 ";
        }


        Debug.Log("<color=red>GameController </color> LEVELBUILD Built Map");

        // Moving the player after BuildMap puts them at SpawnPoint on the new map; clearing the
        // flag stops a rebuild every frame.
        Player.GetComponent<PlayerController>().MoveToPoint(SpawnPoint.transform.position);
        FinishedCurrentFloor = false;

        Debug.Log("<color=red>GameController </color> Player @ " + Player.transform.position);
    }
}
