/*
 * Models a tracked task. Its attributed public properties are serialized to XML, while its work
 * logs live in a separate Logs.xml inside a folder named from the task's Id. Timing runs as a
 * small state machine: SetOn opens a Log stamped in UTC, SetIdleOn and SetIdleOff add idle seconds
 * measured from TimerIdle's tick counter, and SetOff closes the log, appends it to LogCollection
 * and records LastLog. LoadLogCollection reads the file once per load/release cycle and places
 * saved logs before those in memory. SaveLogCollection loads first when needed, then writes the
 * merged list. Rename and CreateTaskFolder keep a shortcut named after the current task name
 * inside the folder.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Permissions;

namespace TaskTracker
{
    [Serializable]
    public class Task
    {
        #region Private members

        /// <summary>
        /// Non-null exactly while the task is switched on; SetOn, SetOff, SetIdleOn and GetTimeSpan
        /// all test it.
        /// </summary>
        private Log _CurrentLog = null;
        private DateTime _StartTime;
        /// <summary>
        /// Value returned by TimerIdle.GetLastInputTime when idle began, later subtracted from
        /// TimerIdle.GetTickCount.
        /// </summary>
        private long _StartIdleTime;
        private bool _IsIdle;
        /// <summary>
        /// Idle total for the log that is currently open.
        /// </summary>
        private TimeSpan _IdleTime;
        /// <summary>
        /// True once the log file has been read or found absent, so LoadLogCollection never inserts
        /// the saved logs twice; releasing the logs resets it.
        /// </summary>
        private bool _LogCollectionReaded;

        private string _Id;
        private string _Name;
        private string _Description;
        private int _SortKey;
        private bool _Visible;
        private bool _QueryReminder;
        private string _Reminder;
        private DateTime _LastLog;
        /// <summary>
        /// Carries copies of TaskId and TaskName, which the Id and Name setters keep in step.
        /// </summary>
        private LogCollection _LogCollection;

        private List<string> _LinkedTasks;
        private List<string> _ToDoCollection;

        #endregion

        #region Public members

        public static string DefaultName = "Default Name";

        /// <summary>
        /// Setting Id also retags the log collection. The folder name follows the Id, so a
        /// deserialized task points at its own folder.
        /// </summary>
        [XmlAttribute("id", DataType = "string")]
        public string Id
        {
            get { return _Id; }
            set 
            {
                _Id = value;
                _LogCollection.TaskId = _Id;
            }
        }

        /// <summary>
        /// A null or empty value is ignored and the old name is kept. A first assignment, while
        /// _Name is still empty, only stores the value. A later, different name goes through
        /// Rename, which moves the shortcut; Rename has already set _Name by the time it is
        /// assigned again here.
        /// </summary>
        [XmlAttribute("name", DataType = "string")]
        public string Name
        {
            get { return _Name; }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    if (!String.IsNullOrEmpty(_Name) && value != _Name)
                    {
                        Rename(value);
                    }
                    _Name = value;
                    _LogCollection.TaskName = _Name;
                }
            }
        }

        [XmlElement(ElementName = "Description")]
        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        [XmlAttribute("sortKey", DataType = "int")]
        public int SortKey
        {
            get { return _SortKey; }
            set { _SortKey = value; }
        }

        [XmlAttribute("visible")]
        public bool Visible
        {
            get { return _Visible; }
            set { _Visible = value; }
        }

        [XmlAttribute("remindable")]
        public bool QueryReminder
        {
            get { return _QueryReminder; }
            set { _QueryReminder = value; }
        }

        [XmlElement(ElementName = "Reminder")]
        public string Reminder
        {
            get { return _Reminder; }
            // The reminder is always stored after passing through Utils.SetSystemNewLine, including
            // values set by SetOff.
            set { _Reminder = Utils.SetSystemNewLine(value); }
        }

        [XmlAttribute("lastLog")]
        public DateTime LastLog
        {
            get { return _LastLog; }
            set { _LastLog = value; }
        }

        /// <summary>
        /// Not part of the task XML; the logs are written to LogsFileName by SaveLogCollection.
        /// </summary>
        [XmlIgnore()]
        public LogCollection LogCollection
        {
            get { return _LogCollection; }
            set { _LogCollection = value; }
        }

        [XmlArray(ElementName = "LinkedTasks"),
        XmlArrayItem(ElementName = "Link")]
        public List<string> LinkedTasks
        {
            get { return _LinkedTasks; }
            set { _LinkedTasks = value; }
        }

        [XmlIgnore()]
        public List<string> ToDoCollection
        {
            get { return _ToDoCollection; }
            set { _ToDoCollection = value; }
        }
        
        /// <summary>
        /// Fixed file name, combined with TaskFolder to give the log path.
        /// </summary>
        [XmlIgnore()]
        public string LogsFileName
        {
            get
            {
                return "Logs.xml";
            }
        }

        [XmlIgnore()]
        public string TaskFolder
        {
            get
            {
                // The folder is named after the Id, not the name, so renaming never moves it; only
                // the shortcut carries the name. This path is relative to the current directory,
                // and TaskFolderFull is the same folder as a full path.
                return String.Format("Task_{0}", _Id);
            }
        }

        [XmlIgnore()]
        public string TaskFolderFull
        {
            get
            {
                return Path.GetFullPath(this.TaskFolder);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Every new task gets a fresh GUID, and so a folder of its own; deserialization later
        /// replaces it through the Id setter. Visible and QueryReminder start as true.
        /// </summary>
        public Task()
        {
            _LogCollection = new LogCollection();
            _QueryReminder = true;
            _Visible = true;
            _Id = Guid.NewGuid().ToString();
            _LogCollection.TaskId = _Id;
            _LinkedTasks = new List<string>();
            _CurrentLog = null;
        }

        /// <summary>
        /// Assigns the fields directly, bypassing the Name setter, so no Rename or shortcut work
        /// happens here.
        /// </summary>
        public Task(string name, string description)
            : this()
        {
            _Name = name;
            _Description = description;
            _LogCollection.TaskName = _Name;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tasks of the same runtime type are equal when their Ids match, regardless of name;
        /// GetHashCode hashes the same Id so the two agree.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType()) 
            {
                return false;
            }

            Task task = (Task)obj;
            return _Id == task.Id;
        }

        public override int GetHashCode()
        {
            return _Id.GetHashCode();
        }

        public override string ToString()
        {
            return _Name;
        }

        /// <summary>
        /// A second call while a log is open does nothing, so the start time is not reset.
        /// </summary>
        public void SetOn()
        {
            Trace.TraceInformation(">SetOn task: '{0}'", _Name);
            if (_CurrentLog != null)
            {
                return;
            }
            _StartTime = DateTime.UtcNow;
            // The idle total belongs to the log, so each log starts from zero.
            _IdleTime = new TimeSpan();
            _CurrentLog = new Log();
            _CurrentLog.Start = _StartTime;
            Trace.TraceInformation(" StartTime: {0}", _StartTime.ToString());
        }

        /// <summary>
        /// When no log is open, the reminder and notes are dropped. Otherwise any running idle
        /// stretch is closed first so it is counted, notes are appended to the log's notes, and the
        /// finished log is added to the collection.
        /// </summary>
        public void SetOff(string notes, string reminder)
        {
            Trace.TraceInformation(">SetOff task: '{0}'", _Name);
            if (_CurrentLog == null)
            {
                return;
            }
            Reminder = reminder;
            if (!String.IsNullOrEmpty(notes))
            {
                _CurrentLog.Notes += notes;
            }
            SetIdleOff();
            _CurrentLog.Idle = _IdleTime;
            _CurrentLog.End = DateTime.UtcNow;
            _LogCollection.Add(_CurrentLog);
            _LastLog = _CurrentLog.End;
            _CurrentLog = null;
            Trace.TraceInformation(" EndTime: {0}", _LastLog.ToString());
        }

        /// <summary>
        /// Ignored when the task is off. A second call while already idle moves the start point
        /// without adding the earlier stretch.
        /// </summary>
        public void SetIdleOn()
        {
            Trace.TraceInformation(">SetIdleOn task: '{0}'", _Name);
            if (_CurrentLog == null)
            {
                return;
            }
            _IsIdle = true;
            _StartIdleTime = TimerIdle.GetLastInputTime();
            Trace.TraceInformation(" StartIdleTime: {0}", _StartIdleTime.ToString());
        }

        /// <summary>
        /// When not idle it only traces, which is why SetOff can call it unconditionally.
        /// </summary>
        public void SetIdleOff()
        {
            Trace.TraceInformation(">SetIdleOff task: '{0}'", _Name);
            if (_IsIdle)
            {
                // Ticks are treated as milliseconds and truncated to whole seconds. For example,
                // 300500 gives 300 s, which is 5 min. As in TimerIdle.OnTick, the subtraction is
                // unsigned, so it survives the tick counter wrapping.
                int elapsed = (int)(unchecked((uint)TimerIdle.GetTickCount() - (uint)_StartIdleTime) / 1000);
                _IdleTime += new TimeSpan(0, 0, elapsed);
                _IsIdle = false;
            }
            Trace.TraceInformation(" IdleTime: {0}", _IdleTime);
        }
        
        /// <summary>
        /// Wall-clock time since SetOn, idle included; zero when the task is off.
        /// </summary>
        public TimeSpan GetTimeSpan()
        {
            TimeSpan timeDiff = new TimeSpan();
            if (_CurrentLog != null)
            {
                timeDiff = DateTime.UtcNow - _StartTime;
            }
            return timeDiff;
        }

        /// <summary>
        /// Returns true or throws. A missing file or folder counts as an empty history and is
        /// marked as read. Any other error clears the flag and rethrows, so a later call retries.
        /// </summary>
        public bool LoadLogCollection()
        {
            Trace.TraceInformation(">LoadLogCollection for task: '{0}'", _Name);

            if (_LogCollectionReaded)
            {
                Trace.TraceInformation(" LogCollection already readed.");
                return true;
            }
            
            LogCollection logs = null;
            XmlSerializerFactory serializerFactory = new XmlSerializerFactory();
            XmlSerializer serializer = serializerFactory.CreateSerializer(typeof(LogCollection));
            TextReader tr = null;
            try
            {
                // TaskFolder is relative, so the path depends on the process's current directory.
                tr = new StreamReader(Path.Combine(this.TaskFolder, this.LogsFileName));
                logs = (LogCollection)serializer.Deserialize(tr);
            }
            catch (FileNotFoundException)
            {
                Trace.TraceWarning(" FileNotFoundException");
                _LogCollectionReaded = true;
                return true;
            }
            catch (DirectoryNotFoundException)
            {
                Trace.TraceWarning(" DirectoryNotFoundException");
                _LogCollectionReaded = true;
                return true;
            }
            catch (Exception e)
            {
                Utils.TraceUnhandledException(e);
                _LogCollectionReaded = false;
                throw e;
            }
            finally
            {
                if (tr != null)
                {
                    tr.Close();
                }
            }
            // Saved logs go to index 0, ahead of any logs closed during this session.
            _LogCollection.InsertRange(0, logs);
            _LogCollectionReaded = true;
            return true;
        }

        /// <summary>
        /// With nothing in memory, no file is written. Otherwise the file is loaded first, if not
        /// yet read, so writing the whole collection keeps the saved history. releaseLogs empties
        /// memory and clears the flag, so the next LoadLogCollection reads the file again.
        /// </summary>
        public bool SaveLogCollection(bool releaseLogs)
        {
            Trace.TraceInformation(">SaveLogCollection for task: '{0}'", _Name);
            // if there is no logs do not save
            if (_LogCollection.Count <= 0)
            {
                Trace.TraceInformation(" Nothing to save.");
                return true;
            }

            if (!_LogCollectionReaded)
            {
                LoadLogCollection();
            }

            XmlSerializerFactory serializerFactory = new XmlSerializerFactory();
            XmlSerializer serializer = serializerFactory.CreateSerializer(typeof(LogCollection));

            TextWriter tw = null;
            try
            {
                // StreamWriter does not create directories, so the folder and its shortcut are
                // ensured first.
                CreateTaskFolder();

                tw = new StreamWriter(Path.Combine(this.TaskFolder, this.LogsFileName));
                serializer.Serialize(tw, _LogCollection);
            }
            catch (Exception e)
            {
                Utils.TraceUnhandledException(e);
                throw e;
            }
            finally
            {
                if (tw != null)
                {
                    tw.Close();
                }
            }

            if (releaseLogs)
            {
                Trace.TraceInformation(" Release the LogCollection");
                _LogCollection.Clear();
                _LogCollectionReaded = false;
            }
            return true;
        }

        /// <summary>
        /// The old shortcut must be deleted while _Name still holds the old name, because
        /// DeleteTaskFolderLink builds its path from _Name. Both branches end by creating a
        /// shortcut under the new name; the else branch also creates the folder when it is missing.
        /// </summary>
        public void Rename(String newName)
        {
            if (newName != _Name)
            {
                _LogCollection.TaskName = newName;
                DeleteTaskFolderLink();
                Trace.TraceInformation(" Rename task form '{0}' to '{1}'", _Name, newName);
                _Name = newName;
                if (File.Exists(this.TaskFolder))
                {
                    CreateTaskFolderLink();
                }
                else
                {
                    CreateTaskFolder();
                }
            }
        }

        /// <summary>
        /// The shortcut is refreshed even when the folder already exists.
        /// </summary>
        public void CreateTaskFolder()
        {
            if (!Directory.Exists(this.TaskFolder))
            {
                Trace.TraceInformation(" CreateTaskFolder for task: '{0}'", _Name);
                try
                {
                    Directory.CreateDirectory(this.TaskFolder);
                }
                catch (UnauthorizedAccessException e)
                {
                    Trace.TraceError(" System.UnauthorizedAccessException in CreateTaskFolder");
                    throw e;
                }
            }
            CreateTaskFolderLink();
        }

        /// <summary>
        /// Removes only the shortcut; the folder and its Logs.xml stay on disk.
        /// </summary>
        public void DeleteTaskFolder()
        {
            DeleteTaskFolderLink();
        }

        /// <summary>
        /// Deletes any shortcut under the current name, then creates one pointing at the task's own
        /// folder by full path.
        /// </summary>
        private void CreateTaskFolderLink()
        {
            DeleteTaskFolderLink();

            string lnkFile = Path.Combine(TaskFolderFull, "." + _Name + ".lnk");
            if (!File.Exists(lnkFile))
            {
                Utils.CreateLink(lnkFile, this.TaskFolderFull);
            }
        }

        private void DeleteTaskFolderLink()
        {
            // Name is ".", then the task name, then ".lnk", taken from the current _Name. For
            // example, "Docs" gives ".Docs.lnk".
            string lnkFile = Path.Combine(TaskFolderFull, "." + _Name + ".lnk");
            if (File.Exists(lnkFile))
            {
                Trace.TraceInformation(" DeleteTaskFolderLink for task: '{0}'", _Name);
                File.Delete(lnkFile);
            }
        }

        #endregion
    }
}
