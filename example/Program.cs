using System.Globalization;
using UnityEngine;

//The start: loads level 0, then plays each typed line and prints what the screen shows.
//An optional argument seeds the random numbers, so that a map can be played again.
if (args.Length > 0)
{
    UnityEngine.Random.InitState(int.Parse(args[0]));
}
Level0.Load();
string line;
while (!Engine.QuitRequested && (line = System.Console.ReadLine()) != null)
{
    Host.Play(line);
    System.Console.WriteLine(Host.Hud());
}

public static class Host
{
    public const float Step = 0.02f;

    public static GameController Game => GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

    //A line is a frame count (1 when left out), then the inputs held for those frames, separated by commas:
    //an axis with its value (Mouse X=3) or a button alone (Fire1). restart, quit and clear press the menu's buttons.
    public static void Play(string line)
    {
        string inputs = line.Trim();
        string[] words = inputs.Split(' ', 2);
        int frames = 1;
        if (int.TryParse(words[0], out int count))
        {
            frames = count;
            inputs = words.Length > 1 ? words[1] : "";
        }
        GameController game = Game;
        switch (inputs)
        {
            case "restart":
                game.Restart();
                break;
            case "quit":
                game.Quit();
                break;
            case "clear":
                game.ClearDebugList();
                break;
            default:
                foreach (string input in inputs.Split(',', System.StringSplitOptions.RemoveEmptyEntries | System.StringSplitOptions.TrimEntries))
                {
                    string[] axis = input.Split('=');
                    Input.Hold(axis[0].Trim(), axis.Length > 1 ? float.Parse(axis[1], CultureInfo.InvariantCulture) : 1);
                }
                break;
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(Step);
        }
        Input.ReleaseAll();
    }

    //What the screen shows: the HUD's texts, the menu when it is shown, and where the player stands
    public static string Hud()
    {
        GameController game = Game;
        PlayerController player = game.Player.GetComponent<PlayerController>();
        return "HP " + player._HP.text + "   Gold " + game._PlayerGold.text
            + "   Ammo: small " + game._PlayerSmallBulletsLeft.text + ", large " + game._PlayerLargeBulletsLeft.text
            + ", shotgun " + game._PlayerShotgunBulletsLeft.text + ", SMG " + game._PlayerSMGBulletsLeft.text
            + "\nDebug:" + game._GameDebug.text
            + (game.MenuScreen.activeSelf ? "\n[ Paused ]  Cancel resumes  |  restart  |  quit  |  clear" : "")
            + "\nPlayer at " + game.Player.transform.position + "\n";
    }
}
