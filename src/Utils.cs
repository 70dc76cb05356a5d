using System;
using System.Diagnostics;

namespace TaskTracker
{
    /// <summary>
    ///     Util methods
    /// </summary>
    public static class Utils
    {
        /// <summary>
        ///     Sets XML node string for system new line character(s)
        /// </summary>
        /// <param name="str">Source string</param>
        /// <returns>Corrected string</returns>
        public static string SetSystemNewLine(string str)
        {
            // Only strings that have \n and no \r are converted, so "a\nb" becomes "a\r\nb" on
            // Windows and text that already has \r\n is left as it is. A null str throws.
            if (str.Contains("\n") && !str.Contains("\r"))
                return str.Replace("\n", Environment.NewLine);
            else
                return str;
        }
        /// <summary>
        ///     Traces an unhandled exception
        /// </summary>
        /// <param name="e">Exception</param>
        public static void TraceUnhandledException(Exception e)
        {
            // Traces only the source and message, not the stack trace.
            Trace.TraceError("Unhandled exception in: {0}" + 
                " with message: {1}", e.Source, e.Message);
        }
        /// <summary>
        ///     Creates a specified windows link
        /// </summary>
        /// <param name="fileName"><see cref="String"/></param>
        /// <param name="targetPath"><see cref="String"/></param>
        public static void CreateLink(string fileName, string targetPath)
        {
            // Unlike RunApplicationWhenWindowsStart, this sets no working directory and overwrites
            // any file at fileName.
            IWshRuntimeLibrary.WshShell wsh =
                new IWshRuntimeLibrary.WshShellClass();

            IWshRuntimeLibrary.IWshShortcut shortcut =
                (IWshRuntimeLibrary.IWshShortcut)wsh.CreateShortcut(fileName);

            shortcut.TargetPath = targetPath;
            shortcut.Save();
        }
    }
}
