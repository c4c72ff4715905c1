// Where the repository's Resources folder is, seen from the test binaries.
using System;
using System.IO;

namespace Tests
{
    public static class TestPaths
    {
        public static string Resources
        {
            get
            {
                for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string path = Path.Combine(dir.FullName, "Resources");
                    if (Directory.Exists(Path.Combine(path, "Config"))) return path;
                }
                throw new DirectoryNotFoundException("Resources");
            }
        }
    }
}
