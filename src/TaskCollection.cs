using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Diagnostics;

namespace TaskTracker
{
    /// <summary>
    ///     Defines a task collection.
    /// </summary>
    [Serializable()]
    [XmlRoot(ElementName = "Tasks")]
    public sealed class TaskCollection : List<Task>
    {
        TasksLinked _TasksLinked;

        /// <summary>
        /// Gets the <see cref="TaskTracker.Task"/> at the specified id.
        /// </summary>
        public Task this[string id]
        {
            get
            {
                // Matches on the exact Id with ordinal comparison and takes the first hit.
                Task tkFind = Find(
                    delegate(Task taskFind) { return taskFind.Id == id; });
                // A task with an empty or null Name counts as not found, so the indexer returns
                // null.
                if(tkFind != null && !string.IsNullOrEmpty(tkFind.Name))
                    return tkFind;
                return null;
            }
        }
        /// <summary>
        ///     Gets or sets a value that represents task relationship.
        /// </summary>
        [XmlArray(ElementName = "Logs")]
        [XmlArrayItem(ElementName = "Log")]
        public TasksLinked TasksLinked
        {
            get { return _TasksLinked; }
            set { _TasksLinked = value; }
        }
        /// <summary>
        ///     Save task collection to a file in xml format.
        /// </summary>
        /// <param name="fileName">File to save the task collection</param>
        /// <returns>True if saved</returns>
        public bool Save(string fileName)
        {
            Trace.TraceInformation(">Save tasks in {0}", fileName);

            TextWriter writer = null;

            try
            {
                XmlSerializer serializer = new XmlSerializer(
                    typeof(TaskCollection));
                writer = new StreamWriter(fileName);
                serializer.Serialize(writer, this);
            }
            catch (Exception ex)
            {
                Utils.TraceUnhandledException(ex);
                // Rethrown after tracing so the caller sees that the save failed; the writer is
                // still closed in finally.
                throw ex;
            }
            finally
            {
                if (writer != null) writer.Close();
            }

            return true;
        }
        /// <summary>
        ///     Loads the task collection
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <returns><see cref="TaskTracker.TaskCollection"/></returns>
        public static TaskCollection Load(string fileName)
        {
            Trace.TraceInformation(">Load tasks from {0}", fileName);

            TextReader reader = null;
            TaskCollection taskCol = null;

            try
            {
                XmlSerializer serializer = new XmlSerializer(
                    typeof(TaskCollection));
                reader = new StreamReader(fileName);
                taskCol = (TaskCollection)serializer.Deserialize(reader);
            }
            catch(FileNotFoundException)
            {
                Trace.TraceWarning("File not found: '{0}' " + 
                    "Create a new TaskCollection", fileName);
                taskCol = new TaskCollection();
            }
            catch(Exception ex) 
            {
                // Any other failure, such as bad XML, is only traced, and Load then returns null,
                // so callers must check for it.
                Utils.TraceUnhandledException(ex);
            }
            finally
            {
                if (reader != null) reader.Close();
            }

            return taskCol;
        }
        /// <summary>
        ///     Loads tasks logs.
        /// </summary>
        public void LoadLogCollection()
        {
            Trace.TraceInformation(">LoadLogCollection for all tasks.");
            foreach (Task task in this)
            {
                task.LoadLogCollection();
            }
        }
        /// <summary>
        ///     Save tasks logs.
        /// </summary>
        /// <param name="releaseLogs">
        ///     True if instances of <see cref="TaskTracker.Log"/> should 
        ///     be released after savig.
        /// </param>
        public void SaveLogCollection(bool releaseLogs)
        {
            Trace.TraceInformation(">SaveLogCollection for all tasks.");
            foreach (Task task in this)
            {
                task.SaveLogCollection(releaseLogs);
            }
        }
        /// <summary>
        ///     Linkes tasks together.
        /// </summary>
        /// <param name="task1">Source linked task</param>
        /// <param name="task2">Target linked task</param>
        public void LinkTasks(Task task1, Task task2)
        {
            #region Link task1 -> task2
            // The Contains check keeps duplicate ids out, so linking twice leaves one entry. Only
            // task1 to task2 is linked; task2 is not changed.
            if (!task1.LinkedTasks.Contains(task2.Id))
                task1.LinkedTasks.Add(task2.Id);
            #endregion
        }
        /// <summary>
        ///     UnLinks task.
        /// </summary>
        /// <param name="task1">source task unlink from</param>
        /// <param name="task2">target task unlink to</param>
        public void UnLinkTasks(Task task1, Task task2)
        {
            #region UnLink task1 -> task2
            // Removing an id that is not linked does nothing.
            task1.LinkedTasks.Remove(task2.Id);
            #endregion
        }
        /// <summary>
        ///     Sets task in on state.
        /// </summary>
        /// <param name="task"><see cref="TaskTracker.Task"/> object</param>
        public void SetOnTask(Task task)
        {
            task.SetOn();
            foreach (Task linked in GetLinkedTasks(task))
            {
                linked.SetOn();
            }
        }
        /// <summary>
        ///     Sets task in off state.
        /// </summary>
        /// <param name="task"><see cref="TaskTracker.Task"/> object</param>
        /// <param name="notes">Notes to be logged</param>
        /// <param name="reminder">Reminder to be saved in task</param>
        public void SetOffTask(Task task, string notes, string reminder)
        {
            task.SetOff(notes, reminder);
            foreach (Task linked in GetLinkedTasks(task))
            {
                linked.SetOff(notes, reminder);
            }
        }
        /// <summary>
        ///     Sets task idle in on state
        /// </summary>
        /// <param name="task"><see cref="TaskTracker.Task"/> object</param>
        public void SetIdleOnTask(Task task)
        {
            task.SetIdleOn();
            foreach (Task linked in GetLinkedTasks(task))
            {
                linked.SetIdleOn();
            }
        }
        /// <summary>
        ///     Sets task idle off
        /// </summary>
        /// <param name="task"><see cref="TaskTracker.Task"/> object</param>
        public void SetIdleOffTask(Task task)
        {
            task.SetIdleOff();
            foreach (Task linked in GetLinkedTasks(task))
            {
                linked.SetIdleOff();
            }
        }
        /// <summary>
        ///     The tasks linked to a task, each looked up once; a link to a task that is gone or
        ///     has no name is passed over.
        /// </summary>
        IEnumerable<Task> GetLinkedTasks(Task task)
        {
            foreach (string id in task.LinkedTasks)
            {
                Task linked = this[id];
                if (linked != null) yield return linked;
            }
        }
    }
}
