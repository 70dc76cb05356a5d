// Stand-in for the Windows Script Host shortcut library (COM IWshRuntimeLibrary), which this
// machine does not have. Only the members the program calls. A shortcut is saved as a text file
// at its path holding its target path and working directory, one "Name=value" line each, and
// CreateShortcut reads them back from an existing one.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        void Save();
    }

    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    class WshShortcut : IWshShortcut
    {
        readonly string _FullName;

        public WshShortcut(string fullName)
        {
            _FullName = fullName;
            if (File.Exists(fullName))
            {
                foreach (string line in File.ReadAllLines(fullName))
                {
                    if (line.StartsWith("TargetPath=")) { TargetPath = line.Substring(11); }
                    if (line.StartsWith("WorkingDirectory=")) { WorkingDirectory = line.Substring(17); }
                }
            }
        }

        public string TargetPath { get; set; }

        public string WorkingDirectory { get; set; }

        public void Save()
        {
            File.WriteAllLines(_FullName, new string[] {
                "TargetPath=" + TargetPath, "WorkingDirectory=" + WorkingDirectory });
        }
    }
}
