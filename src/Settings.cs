/*
 * Holds the application's timer, idle, backup, lock and start-up options, and moves them to and
 * from an XML file with XmlSerializer. The constructor fills every field from the Default
 * constants, so when Load deserializes into a fresh instance, any element missing from the file
 * keeps its default. Load falls back to a default instance when the file is missing or cannot be
 * parsed, while Save traces any failure and throws it on. RunApplicationWhenWindowsStart manages a
 * shortcut in the user's Startup folder through the Windows Script Host COM library.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
namespace TaskTracker
{
    /// <summary>
    ///     Settings stock application defaults
    /// </summary>
    [Serializable()]
    public sealed class Settings : ICloneable
    {
        /// <summary>
        /// Always above 1, because only the setter and SetDefault write it, and each stores either
        /// 10 or a value greater than 1.
        /// </summary>
        int _TimerTime;
        int _IdleTime;
        int _BackUpTime;
        bool _LockWorkStationOnIdle;
        bool _StartWithWindows;

        public Settings()
        {
            SetDefault();
        }
        [XmlElement(ElementName = "TimerTime")]
        public int TimerTime 
        {
            get { return _TimerTime; }
            set 
            {
                // Values of 1 or below are replaced by the default instead of being rejected, so a
                // file holding 0 loads as 10, while 2 is kept.
                if (value > 1)
                    _TimerTime = value;
                else
                    _TimerTime = Default.TimerTime;
            }
        }
        [XmlElement(ElementName="IdleTime")]
        public int IdleTime 
        {
            get { return _IdleTime; }
            set { _IdleTime = value; }
        }
        [XmlElement(ElementName = "BackUpTime")]
        public int BackUpTime
        {
            get { return _BackUpTime; }
            set { _BackUpTime = value; }
        }
        [XmlElement(ElementName="LockWorkStationOnIdle")]
        public bool LockWorkStationOnIdle 
        {
            get { return _LockWorkStationOnIdle; }
            set { _LockWorkStationOnIdle = value; }
        }
        public bool StartWithWindows
        {
            get { return _StartWithWindows; }
            set { _StartWithWindows = value; }
        }
        /// <summary>
        /// Values used by SetDefault, and by the TimerTime setter for input of 1 or below, so every
        /// new Settings starts from them.
        /// </summary>
        public struct Default
        {
            public const int TimerTime = 10;
            public const int IdleTime = 300;
            public const int BackUpTime = 900;
            public const bool LockWorkStationOnIdle = false;
            public const bool StartWithWindows = false;
        }
        #region ICloneable Members
        /// <summary>
        /// Clones the object.
        /// </summary>
        public object Clone()
        {
            // The TimerTime setter runs again here, but the stored value is already above 1, so it
            // is copied unchanged.
            return
                new Settings() 
                { 
                    IdleTime = this.IdleTime, 
                    BackUpTime = this.BackUpTime,
                    LockWorkStationOnIdle = this.LockWorkStationOnIdle, 
                    TimerTime = this.TimerTime,
                    StartWithWindows = this.StartWithWindows
                };
        }
        #endregion
        /// <summary>
        ///     Sets application defaults
        /// </summary>
        public void SetDefault()
        {
            _TimerTime = Default.TimerTime;
            _IdleTime = Default.IdleTime;
            this._BackUpTime = Settings.Default.BackUpTime;
            _LockWorkStationOnIdle = Default.LockWorkStationOnIdle;
            _StartWithWindows = Default.StartWithWindows;
        }

        /// <summary>
        ///     Loads settings file
        /// </summary>
        /// <returns>Settings</returns>
        public static Settings Load(string fileName)
        {
            Settings settings = null;

            TextReader reader = null;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                reader = new StreamReader(fileName);
                settings = (Settings)serializer.Deserialize(reader);
            }
            catch (FileNotFoundException)
            {
                Trace.TraceWarning("Settings file {0} not found", fileName);
                settings = new Settings();                
            }
            catch (InvalidOperationException ex)
            {
                // A file that can not be read, such as bad XML, gives the defaults as a missing one.
                Utils.TraceUnhandledException(ex);
                settings = new Settings();
            }
            finally
            {
                // Closed in finally so the file is released whether parsing worked or not.
                if (reader != null) reader.Close();
            }
            return settings;
        }
        /// <summary>
        ///     Saves settings file
        /// </summary>
        /// <param name="fileName">File name and path</param>
        public void Save(string fileName)
        {
            TextWriter writer = null;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                // StreamWriter replaces any existing content of the file.
                writer = new StreamWriter(fileName);
                serializer.Serialize(writer, this);
            }
            catch (Exception ex)
            {
                Utils.TraceUnhandledException(ex);
                throw ex;
            }
            finally
            {
                if (writer != null) writer.Close();
            }
        }

        /// <summary>
        ///     Put a shortcut in Windows Startup folder so application gets run 
        ///     at Windows starts up or removes if already exists
        /// </summary>
        /// <param name="startWithWindows">True to create shortcut</param>
        /// <param name="appPath">Shortcut target</param>
        public static void RunApplicationWhenWindowsStart
            (bool startWithWindows, string appPath)
        {
            string shortcutPath = Path.Combine(Environment.GetFolderPath
                (Environment.SpecialFolder.Startup), @"CoTaskTraker.lnk");

            // The existing shortcut is deleted first, so passing false only removes it, and
            // passing true recreates it pointing at the current appPath.
            if (File.Exists(shortcutPath)) File.Delete(shortcutPath);

            if (startWithWindows)
            {
                // Uses Windows Script Host COM interop; nothing is written to disk until Save is
                // called on the shortcut.
                IWshRuntimeLibrary.WshShell wsh =
                    new IWshRuntimeLibrary.WshShellClass();

                IWshRuntimeLibrary.IWshShortcut shortcut =
                    (IWshRuntimeLibrary.IWshShortcut)
                                wsh.CreateShortcut(shortcutPath);

                shortcut.TargetPath = appPath;
                // The working directory is the executable's folder, so the started program's
                // current directory is its own folder.
                shortcut.WorkingDirectory = Path.GetDirectoryName(appPath);
                shortcut.Save();
            }
        }
    }
}
