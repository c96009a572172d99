using UnityEngine;
using Xunit;

//The engine's state is shared: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

//Starts the game as the example does, and finds what the tests look at in its scene
static class Game
{
    public static void Start(int seed = 1)
    {
        Random.InitState(seed);
        // Time.timeScale is static and a pause leaves it at 0, so every start sets it back.
        Time.timeScale = 1;
        Level0.Load();
        Host.Play("2");
    }

    public static GameObject Player => GameObject.FindGameObjectWithTag("Player");

    public static PlayerController PlayerController => Player.GetComponent<PlayerController>();

    public static GameController Control => Host.Game;

    public static GunScript Gun => Player.GetComponentInChildren<GunScript>();

    public static int Count(string tag) => GameObject.FindGameObjectsWithTag(tag).Length;

    //Teleports the player the game's own way, in the frame it runs
    public static void MovePlayer(Vector3 point)
    {
        PlayerController.MoveToPoint(point);
        Host.Play("1");
    }

    /// <summary>
    /// This passes when the two points lie less than 0.05 apart, and the message shows both.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.05f, actual + " is not " + expected);
}
