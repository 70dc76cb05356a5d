/*
 * Defines a to-do item whose priority is written as an XML attribute, and an empty collection
 * class.
 */
using System;
using System.Xml.Serialization;
using System.Xml;

namespace TaskTracker
{
    /// <summary>
    ///     To-Do item
    /// </summary>
    [Serializable()]
    internal class ToDoItem
    {
        byte _Priority;
        string _Description;

        [XmlAttribute(AttributeName = "priority")]
        public byte Priority
        {
            get { return _Priority; }
            set { _Priority = value; }
        }
        public string Description
        {
            get { return _Description; }
            // Line feeds become Environment.NewLine only when the text has no carriage return, so
            // text that already holds \r is kept as given.
            set { _Description = Utils.SetSystemNewLine(value); }
        }
    }

    /// <summary>
    ///     To-Do collection
    /// </summary>
    class ToDoCollection
    {
    }
}
