// Stand-in for the Unity engine: Resources.Load of text files under <app folder>/Resources, and TextAsset.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public static class Resources
    {
        // path is relative to Resources and has no extension, as in the engine; the first file of that name is loaded.
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() : null;
            if (file == null) return null;
            return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) } as T;
        }
    }
}
