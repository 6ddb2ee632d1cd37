/*
 * Creates a uniquely named folder under the system temp path for one test; Dispose deletes it with
 * everything in it.
 */
using System;
using System.IO;

namespace Bravebex.Tests
{
    /// <summary>A scratch folder per test, removed at the end.</summary>
    public sealed class TempFiles : IDisposable
    {
        public string Dir { get; } = Path.Combine(Path.GetTempPath(), "bravebex-tests-" + Guid.NewGuid().ToString("N"));

        public TempFiles()
        {
            Directory.CreateDirectory(Dir);
        }

        public string Write(string name, string content)
        {
            string path = Path.Combine(Dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        public string Path_(string name) => Path.Combine(Dir, name);

        public void Dispose()
        {
            // An IOException, for example from a file still open, leaves the folder in place
            // instead of failing the test.
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
