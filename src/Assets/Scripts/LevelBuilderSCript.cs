using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Lays 50-unit tiles out row by row, then bakes a nav mesh on every object tagged Floor.
/// </summary>
public class LevelBuilderSCript : MonoBehaviour
{
    //Number of tiles randomly spawns in the start function
    public int TilesToSpawn = 1;

    //Small/Medium/Large level tiles and boss unit arrays
    public GameObject[] MapTiles;
    public GameObject[] LevelTiles;
    public GameObject[] BossTiles;


    //These are used for additional storytelling,there are 3x3 tile versions
    public GameObject[] MapFrames_3x3;


    //Used for spawning logic to calculate when to spawn 
    private int count = 0;

    //Tiles still left to spawn
    public int UnspawnedTiles;


    //Keeps track of whats spawned
    private int Xspawn = 0;
    private int Yspawn = 0;
    private bool BossTileSpawned = false;

    //Array to hold spawned FloorTiles used for Navmesh building
    private GameObject[] FloorTiles;

    //Array to hold navmeshbuilders used for enemy agent navigation path building
    public NavMeshSurface[] navMeshSurfaces;

    private void Start()
    {
        //If you change the TLesToSpawn var you can build maps easier 
        BuildMap(TilesToSpawn);
    }

    //This function is used to build maps 
    //it currently builds 3 different states
    public void BuildMap(int i)
    {
        // Counters are reset so BuildMap can run again. Tiles from an earlier build stay until
        // DeleteTiles removes them.
        TilesToSpawn = i;

        BossTileSpawned = false;
        count = 0;
        UnspawnedTiles = i;

        // Order matters. The nav mesh bakes only floors that already exist, so tiles are spawned
        // first.
        SpawnTiles();
        BuildNavMesh();
        SpawnMapOutline();
    }
    private void Update()
    {
        
    }

    //spawns outer walls with inner pictures to tell story
    //This was only used for 9 tile levels, as larger levels would cost too much processing and it was not worth it
    private void SpawnMapOutline()
    {
        // The frame is used only for exactly 9 tiles. It sits at the origin, matching the 3-column
        // layout at x -50, 0 and 50.
        if (TilesToSpawn == 9)
        {
           Instantiate(MapFrames_3x3[0], new Vector3(0, 0, 0), Quaternion.identity);
        }
        else
        {
            
        }
             
    }

    //Build navmesh based on FLoorTiles after they spawn(Spawntiles has to run before this function)
    private void BuildNavMesh()
    {

        // This finds every Floor-tagged object in the scene, including ones left from a previous
        // build.
        FloorTiles = GameObject.FindGameObjectsWithTag("Floor");

        Debug.Log("<color=green>LevelController </color> FloorTiles Length" + FloorTiles.Length);
        navMeshSurfaces = new NavMeshSurface[FloorTiles.Length];

        for (int i = 0; i < FloorTiles.Length; i++)
        {
            // Every Floor object needs a NavMeshSurface, or the bake loop dereferences null.
            navMeshSurfaces[i] = FloorTiles[i].GetComponent<NavMeshSurface>();
        }

        Debug.Log("<color=green>LevelController </color> navMeshSurfaces Length" + navMeshSurfaces.Length);

        for (int i = 0; i < navMeshSurfaces.Length; i++)
        {
            navMeshSurfaces[i].BuildNavMesh();

        }

        Debug.Log("<color=green>LevelController </color> HEEloooo Length" );

    }

    //Destroys all level tiles, was used in testing levels
    public void DeleteTiles()
    {
        // Overwrites the inspector LevelTiles array with the objects found.
        LevelTiles = GameObject.FindGameObjectsWithTag("MapTile");

        for (int i = 0; i < LevelTiles.Length; i++)
        {
            Destroy(LevelTiles[i]);
        }
    }

    //Spawn tile logic to determine which map tiles to spawn and how many in rows and columns
    private void SpawnTiles()
    {

        // Up to 10 tiles use 4 rows of 3, which is 12 slots. Slots after UnspawnedTiles reaches 0
        // stay empty, and 0 tiles spawns nothing.
        if (TilesToSpawn <= 10)
        {



            //currently 4x3 grid allowed
            for (int i = 0; i < 4; i++)
            {
                // Column j sits at x = j*50-50 (-50, 0, 50), and row count sits at z = count*50.
                for (int j = 0; j < 3; j++)
                {
                    // Exactly one boss tile appears. An earlier slot may roll it, and otherwise
                    // the last tile is forced to be the boss.
                    if (UnspawnedTiles > 0)
                    {
                        //spawn boss tile if tiles run out and boss tile not spawned yet
                        if (UnspawnedTiles > 1 || BossTileSpawned)
                        {
                            //checks to determine if spawn of boss tile occurs
                            int randomValue = Random.Range(0, 10);

                            // Random.Range(0, 10) returns 0 to 9, so > 7 gives a 2 in 10 boss
                            // chance per slot.
                            if (randomValue > 7 && BossTileSpawned == false)
                            {
                                Instantiate(BossTiles[0], new Vector3((j * 50 - 50), 0f, (count * 50)), Quaternion.identity);
                                BossTileSpawned = true;

                                UnspawnedTiles--;
                            }
                            else
                            {
                                //Picks a random tile, this random tile logic can be changed to build levels hard easy etc.
                                int randomtile = Random.Range(0, MapTiles.Length);
                                // The integer upper bound is exclusive, so every MapTiles entry
                                // can be picked. MapTiles must not be empty.
                                Instantiate(MapTiles[randomtile], new Vector3((j * 50 - 50), 0f, (count * 50)), Quaternion.identity);

                                UnspawnedTiles--;
                            }

                        }
                        else //All tiles out spawn boss tile
                        {
                            Instantiate(BossTiles[0], new Vector3((j * 50 - 50), 0f, (count * 50)), Quaternion.identity);
                            BossTileSpawned = true;

                            UnspawnedTiles--;
                        }
                    }
                }
                //This counter is used for level x,y positioning
                count = count + 1;
            }

        }
        else if (TilesToSpawn > 10 && TilesToSpawn <= 20)
        {
            //unused but was tested so keep in their for lower power machine and to show game is flexible

            //10x4 
            for (int i = 0; i < 10; i++)
            {
                // 10 rows of 4 give 40 slots, and the fourth column lands at x = 100.
                for (int j = 0; j < 4; j++)
                {
                    if (UnspawnedTiles > 0)
                    {
                        //spawn boss tile if tiles run out and boss tile not spawned yet
                        if (UnspawnedTiles > 1 || BossTileSpawned)
                        {
                            //checks to determine if spawn of boss tile occurs
                            int randomValue = Random.Range(0, 10);

                            // > 8 gives a 1 in 10 boss chance per slot.
                            if (randomValue > 8 && BossTileSpawned == false)
                            {
                                Instantiate(BossTiles[0], new Vector3((j * 50 - 50), 0f, (count * 50)), Quaternion.identity);
                                BossTileSpawned = true;

                                UnspawnedTiles--;
                            }
                            else
                            {
                                //Picks a random tile, this random tile logic can be changed to build levels hard easy etc.
                                int randomtile = Random.Range(0, MapTiles.Length);
                                Instantiate(MapTiles[randomtile], new Vector3((j * 50 - 50), 0f, (count * 50)), Quaternion.identity);

                                UnspawnedTiles--;
                            }

                        }
                        else //All tiles out spawn boss tile
                        {
                            Instantiate(BossTiles[0], new Vector3((j * 50 - 50), 0f, (count * 50)), Quaternion.identity);
                            BossTileSpawned = true;

                            UnspawnedTiles--;
                        }
                    }
                }
                //This counter is used for level x,y positioning
                count = count + 1;

            }
        }
        else if (TilesToSpawn > 20)
        {
            //currently 5x30 grid allowed lower power machines might struggle

            for (int i = 0; i < 30; i++)
            {
                // 30 rows of 5 give 150 slots. Any tiles requested beyond 150 are never placed.
                for (int j = 0; j < 5; j++)
                {
                    if (UnspawnedTiles > 0)
                    {
                        //spawn boss tile if tiles run out and boss tile not spawned yet
                        if (UnspawnedTiles > 1 || BossTileSpawned)
                        {
                            //checks to determine if spawn of boss tile occurs
                            int randomValue = Random.Range(0, 10);

                            // randomValue never exceeds 9, so here the boss is always the last
                            // tile placed. A request over 150 tiles therefore gets no boss.
                            if (randomValue > 9 && BossTileSpawned == false)
                            {
                                Instantiate(BossTiles[0], new Vector3((j * 50 - 50), 0f, (count * 50)), Quaternion.identity);
                                BossTileSpawned = true;

                                UnspawnedTiles--;
                            }
                            else
                            {
                                //Picks a random tile, this random tile logic can be changed to build levels hard easy etc.
                                int randomtile = Random.Range(0, MapTiles.Length);
                                Instantiate(MapTiles[randomtile], new Vector3((j * 50 - 50), 0f, (count * 50)), Quaternion.identity);

                                UnspawnedTiles--;
                            }

                        }
                        else //All tiles out spawn boss tile
                        {
                            Instantiate(BossTiles[0], new Vector3((j * 50 - 50), 0f, (count * 50)), Quaternion.identity);
                            BossTileSpawned = true;

                            UnspawnedTiles--;
                        }
                    }
                }
                //This counter is used for level x,y positioning
                count = count + 1;

            }
        }
       
      
        

    }
}
