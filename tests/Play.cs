/*
 * Base for the scene tests. Its constructor, which xUnit runs before each test, wipes the save and
 * resets the static engine state. MainMenu and Level start the program in a known place, and the
 * other helpers drive it with text commands and read the scene by object name.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the scenes that example/ builds, with its commands, from a wiped save.
public abstract class Play
{
    protected Play()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Input.held = false;
        PlatformControl.gameFirstMain = false;
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command);
    }

    protected static void MainMenu(int coins = 0)
    {
        PlayerPrefs.SetInt("coin", coins);
        Program.Start();
        Run("frames 1");
    }

    protected static void Level(int level = 1)
    {
        PlayerPrefs.SetInt("level", level);
        Program.Start();
        // The click loads the game scene, and the two frames let it load and start.
        Run("click btnPlay", "frames 2");
    }

    protected static bool Shown(string name) => Loop.Objects.Any(g => g.name == name && g.activeInHierarchy);
    /// <summary>
    /// First throws when no object has the name, whereas Shown returns false.
    /// </summary>
    protected static GameObject Find(string name) => Loop.Objects.First(g => g.name == name);
    protected static string Text(string name) => Find(name).GetComponent<Text>().text;
    protected static int Count(string name) => Loop.Objects.Count(g => g.name == name);
    protected static T Script<T>() => Loop.Objects.Select(g => g.GetComponent<T>()).First(s => s != null);
    protected static Transform Hero => GameObject.FindGameObjectWithTag("Player").transform;
    protected static string Scene => SceneManager.GetActiveScene().name;

    protected static GameObject Spawn(GameObject prefab, float x, float y = 0) => UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);

    protected static string Output(params string[] commands)
    {
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        Run(commands);
        // Console output goes back to standard out so later tests still print.
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        return output.ToString();
    }
}
