using System;

namespace TaskTracker
{
    /// <summary>
    ///     Event handler delegate definition
    /// </summary>
    public delegate void IconBarEventHandler
        (object sender, IconBarEventArgs e);

    /// <summary>
    ///     EventArgs to class raised from IconBar
    /// </summary>
    public class IconBarEventArgs : EventArgs
    {
        Open _OpenItem;
        bool _ExitClicked;
        /// <summary>
        /// Public backing field for TaskClicked, so it can be set directly as well as through the
        /// property.
        /// </summary>
        public string _TaskClicked;

        /// <summary>
        ///     Enumeration of items to open
        /// </summary>
        public enum Open
        {
            /// <summary>
            ///     None, 
            ///     Nothing to open
            /// </summary>
            None,
            /// <summary>
            /// Values other than None name the window the tray menu asks the receiver to open.
            /// </summary>
            TaskManager,
            ReportManager,
            Settings
        }
        /// <summary>
        ///     Gets or sets a value to open
        /// </summary>
        public Open OpenItem 
        { 
            get { return _OpenItem; } 
            set { _OpenItem = value; } 
        }
        /// <summary>
        ///     Gets or sets a value if user clicked exit
        /// </summary>
        public bool ExitClicked
        {
            get { return _ExitClicked; }
            set { _ExitClicked = value; }
        }
        /// <summary>
        ///     Gets or sets a value if user clicked a task on the start menu
        /// </summary>
        public string TaskClicked
        {
            get { return _TaskClicked; }
            set { _TaskClicked = value; }
        }
    }
}
