// Stand-in for UnityEngine.Resources and TextAsset (Unity cannot run here): Load gives the text of a file in
// the game's Resources folder (copied beside the program), looked up by its path without the extension.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class Resources
    {
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(folder))
            {
                return null;
            }
            string file = Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name };
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }
}
