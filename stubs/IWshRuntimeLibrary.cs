// Stand-in for the Windows Script Host shortcut library (COM IWshRuntimeLibrary), which this
// machine does not have. Only the members the program calls. A shortcut is saved as a text file
// at its path holding its target path and working directory, one "Name=value" line each.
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
