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

    /// <summary>Where the main camera shows a point on the ground.</summary>
    protected static Vector3 Screen(float x, float z)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, 0f, z));
        return new Vector3(p.x, p.y, 0f);
    }

    /// <summary>A drag from a screen point to a point on the ground; the pointer keeps aiming there while the
    /// camera, moved by the drag, comes to rest.</summary>
    protected void DragTo(Vector3 from, Vector3 world)
    {
        Player.Down(from);
        for (int i = 1; i <= 40; i++)
        {
            Player.Move(Vector3.Lerp(from, Screen(world.x, world.z), i / 20f));
        }
        Player.Up();
    }

    /// <summary>Builds a house from the tray where the camera shows a ground point: four crystals, the second roof,
    /// the lantern, then the hero in the given tray slot on its seat (none when the slot is negative).</summary>
    protected ProcessBuildStages BuildHouse(Vector3 at, int heroSlot = 0)
    {
        Play("tap @BuildButton", "wait 3");
        DragTo(InputScript.PointOf(PreviewManager.instance.previewObjects[0]), at);
        Play("wait 40"); // the camera comes to the house
        ProcessBuildStages house = Find<ProcessBuildStages>();
        foreach (BlockLocation block in house.GetComponent<ProcessBlockHandler>().blockLocations)
        {
            DragFromTray(0, block.transform.position);
            Play("wait 20");
        }
        Play("wait 150");
        DragFromTray(1, ((ProcessStructureBuildStage)house.currentBuildStage).objectChoices[1].transform.position);
        Play("wait 60");
        DragFromTray(0, ((ProcessDecorationBuildStage)house.currentBuildStage).decorationPoints[0].transform.position);
        if (heroSlot >= 0)
        {
            Play("wait 60");
            DragFromTray(heroSlot, ((ProcessCharacterBuildStage)house.currentBuildStage).heroAttachPoints[0].transform.position);
            Play("wait 120");
        }
        return house;
    }

    private const string Turn = "<XmlQuaternion><x>0</x><y>0</y><z>0</z><w>1</w></XmlQuaternion>";

    /// <summary>A saved finished house on the 2 by 2 cells from (x, y), with its second roof (and its lantern if asked).</summary>
    protected static string SavedHouse(int x, int y, bool lantern = false)
    {
        return "<buildings><position><x>" + (x + 0.5f) + "</x><y>0.05</y><z>" + (y + 0.5f) + "</z></position>" + Turn + "<prefabName>House</prefabName>"
            + Cells(x, y, 2) + "<materials>0</materials><materials>1</materials><materials>2</materials><materials>3</materials><choices>1</choices>"
            + (lantern ? "<decorations><stage>Decorations</stage><prefabIndex>0</prefabIndex><locationIndex>0</locationIndex></decorations>" : "") + "<version>2</version></buildings>";
    }

    /// <summary>A saved character standing at (x, z).</summary>
    protected static string SavedCharacter(string name, float x, float z)
    {
        return "<characters><position><x>" + x + "</x><y>0.05</y><z>" + z + "</z></position>" + Turn + "<prefabName>" + name + "</prefabName></characters>";
    }

    /// <summary>A saved prop on the square of cells its level takes from (x, y).</summary>
    protected static string SavedProp(string name, int x, int y)
    {
        int size = name.First(char.IsDigit) - '0' + 1;
        return "<triplers><position><x>" + (x + (size - 1) / 2f) + "</x><y>0.05</y><z>" + (y + (size - 1) / 2f) + "</z></position>" + Turn + "<prefabName>" + name + "</prefabName>"
            + Cells(x, y, size) + "</triplers>";
    }

    private static string Cells(int x, int y, int size)
    {
        return string.Concat(Enumerable.Range(0, size * size).Select(i => "<gridLocations><x>" + (x + i / size) + "</x><y>" + (y + i % size) + "</y></gridLocations>"));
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
