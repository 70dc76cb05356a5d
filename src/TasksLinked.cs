using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TaskTracker
{
    /// <summary>
    ///     Holds the relationship of linked tasks.
    /// </summary>
    [Serializable()]
    [XmlRoot(ElementName = "TasksLinked")]
    public class TasksLinked
    {
        /// <summary>
        ///     Holds the task in the Key and a list task ids.
        /// </summary>
        Dictionary<string, List<string>> _TaskLinked;
    }
}
