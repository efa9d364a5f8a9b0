/*
 * Runs Program.Main as from the command line, with a fresh temporary data directory and a script
 * of "wait 12" then "print", capturing Console output. It then checks the exit code, the loaded
 * MainMenu scene and the printed frame line.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartRunsTheMainMenuForTheFramesItsScriptAsksFor()
    {
        string data = Path.Combine(Path.GetTempPath(), "snowglobe-start-" + System.Guid.NewGuid().ToString("N"));
        string script = Path.Combine(data, "script.txt");
        Directory.CreateDirectory(data);
        File.WriteAllText(script, "wait 12\nprint\n");
        StringWriter output = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(output);
        int code;
        string scene;
        try
        {
            code = Program.Main(new[] { "--data", data, script });
            scene = Application.loadedLevelName;
        }
        finally
        {
            // Done in finally so that a throwing Main still restores the console, resets Engine
            // and deletes the directory.
            System.Console.SetOut(console);
            Engine.Reset();
            Directory.Delete(data, true);
        }
        Assert.Equal(0, code);
        Assert.Equal(Scenes.MainMenu, scene);
        Assert.Contains("scene MainMenu, frame 12", output.ToString());
    }
}
