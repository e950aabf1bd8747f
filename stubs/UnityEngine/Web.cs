// Stand-in for the Unity engine: WWW. There is no network here: a file:// address loads the file, any other address fails; either way the answer comes on the next frame.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        string path;

        public WWW(string url)
        {
            Host.Later(() =>
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    path = Uri.UnescapeDataString(url.Substring(7));
                    try { File.OpenRead(path).Dispose(); }
                    catch (Exception e) { error = "Couldn't open file " + path + ": " + e.Message; }
                }
                else error = "Cannot resolve destination host";
                isDone = true;
            });
        }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public override bool keepWaiting { get { return !isDone; } }

        // A new blank texture each time, named after the file (nothing is drawn here).
        public Texture2D texture
        {
            get { return new Texture2D(2, 2) { name = path != null ? Path.GetFileNameWithoutExtension(path) : "" }; }
        }
    }
}
