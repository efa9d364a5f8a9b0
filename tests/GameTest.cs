using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the game for each test: its own data folder, the main menu loaded through the host's
/// scene table, the game's log captured, and the host's input commands to play it.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "snowglobe-test-" + Guid.NewGuid().ToString("N"));
    protected readonly InputScript Player = new InputScript(TextWriter.Null);
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Console.SetOut(log);
        Directory.CreateDirectory(DataFolder);
        Scenes.Start(DataFolder);
    }

    /// <summary>What the game has written to its log so far.</summary>
    protected string Log
    {
        get { return log.ToString(); }
    }

    /// <summary>Runs input-script commands, one a line.</summary>
    protected void Play(params string[] commands)
    {
        foreach (string command in commands)
        {
            Player.Do(command);
        }
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault();
    }

    protected static GameObject Named(string path)
    {
        return InputScript.Find(path);
    }

    protected string SaveFile
    {
        get { return Path.Combine(DataFolder, "levelData1.xml"); }
    }

    /// <summary>Slot 1's globe after its tutorial: the starting area unlocked (and the second if asked), and the given objects.</summary>
    protected void Globe(string objects = "", string second = "False")
    {
        File.WriteAllText(SaveFile, "<LevelData>" + objects + "<levels><name>StartArea</name><locked>True</locked></levels><levels><name>SecondArea</name><locked>"
            + second + "</locked></levels><tutorialFinished>true</tutorialFinished></LevelData>");
    }

    /// <summary>From the main menu into slot 1's globe.</summary>
    protected void Enter(int frames = 60)
    {
        Play("wait 2", "tap @SaveSlot1", "wait " + frames);
    }

    protected static GridLocation Cell(int x, int y)
    {
        return GridManager.instance.GetGridLocation(x, y);
    }

    /// <summary>Drags from a tray slot to where the camera shows a world point.</summary>
    protected void DragFromTray(int slot, Vector3 world)
    {
        Vector3 to = Camera.main.WorldToScreenPoint(world);
        Player.Drag(InputScript.PointOf(PreviewManager.instance.previewObjects.Where(o => o != null && o.GetComponent<PreviewParentTouchHandler>() != null).ElementAt(slot)), new Vector3(to.x, to.y, 0f), 30);
    }

    /// <summary>Restarts the program on the same data, as a player closing and opening the app would.</summary>
    protected void Restart()
    {
        Scenes.Start(DataFolder);
    }

    public virtual void Dispose()
    {
        Exception[] errors = Engine.Errors.ToArray();
        Engine.Reset();
        Console.SetOut(console);
        Directory.Delete(DataFolder, true);
        Assert.Empty(errors);
    }
}
