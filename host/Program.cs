using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: `Host [--data FOLDER] [SCRIPT]`. Loads the main menu, then plays the input script (a file, or
/// standard input when SCRIPT is "-"); with no script it runs one frame. The game's log goes to standard output.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Directory.GetCurrentDirectory(), "playerdata");
        string script = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                data = args[++i];
            }
            else
            {
                script = args[i];
            }
        }
        Directory.CreateDirectory(data);
        Scenes.Start(data);
        TextReader reader = script == null ? new StringReader("wait 1") : script == "-" ? Console.In : File.OpenText(script);
        new InputScript(Console.Out).Run(reader);
        return 0;
    }
}
