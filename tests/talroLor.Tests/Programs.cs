using System;
using System.Diagnostics;
using System.IO;

namespace talroLor.Tests
{
    /// <summary>
    /// Starts one of the console programs, built beside the tests in the same configuration, with
    /// `dotnet`, in the given working folder. The child inherits LD_LIBRARY_PATH, so it loads the
    /// same native stand-in as the tests.
    /// </summary>
    static class Programs
    {
        public static Process Start(string folder, string name, string workDir)
        {
            // bin/<Configuration>/net10.0/ of this test project
            DirectoryInfo output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
            string configuration = output.Parent.Name;
            string root = output.Parent.Parent.Parent.Parent.Parent.FullName;
            string dll = Path.Combine(root, folder, "bin", configuration, "net10.0", name + ".dll");
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\"")
            {
                WorkingDirectory = workDir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            return Process.Start(info);
        }
    }
}
