using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.IO;
namespace TaskTracker
{
	/// <summary>
	/// This class organises the application menu on the Windows taskbar
	/// </summary>
	public sealed class IconTaskBar
	{
		#region Data

		// Task collection
		TaskCollection _TaskCollection;

		// Task bar icon
		NotifyIcon _NotifyIcon;

		// Task bar menu
		ContextMenuStrip _TaskListMenu;

		#region Icons

		// Images
		Icon _IconIdle;
		Icon _IconOn;
		Icon _IconOff;

		#endregion Icons

		#region Items String ID

		// Item Id strings
		public static string ItemHold = "Hold";
		static string ItemTaskManager = "TaskManager";
		static string ItemExit = "Exit";
		static string ItemTask = "Task";
		static string ItemSettings = "Settings";
		static string ItemReports = "Reports";
		static string ItemActions = "Actions";
		static string ItemLinks = "Links";

		#endregion Items String ID

		// Temporal buffer for notes to be added on finishing a task
		string _NotesToAdd;

		// current task
		Task _CurrentTask;

		// Clock
		TimeSpan _TimeWorkedToday;

		IconBarEventHandler _EventHandler; //ref to the handler

		#endregion Data

		#region Properties

		// Access the current task
		public Task CurrentTask
		{
			get { return _CurrentTask; }
		}
		// Update the work time for today
		public TimeSpan TimeWorkedToday
		{
			get
			{
				// Add the current activity time
				if (_CurrentTask != null)
				{
					return _TimeWorkedToday + _CurrentTask.GetTimeSpan();
				}
				else
				{
					return _TimeWorkedToday;
				}
			}
		}

		#endregion Properties
		
		// Default constructor
		private IconTaskBar()
		{
		}

		/// <param name="taskCollection">Tasks to be lists in the menu</param>
		public IconTaskBar(TaskCollection taskCollection)
		{
			_TaskCollection = taskCollection;

			// The taskbar Icon image
			_IconOff = AppImages.GetIcon(AppImages.Icon.Clock);
			_IconOn = AppImages.GetIcon(AppImages.Icon.ClockOn);
			_IconIdle = AppImages.GetIcon(AppImages.Icon.ClockIdle);

			// The items menu
			_TaskListMenu = new ContextMenuStrip();
			// The check margin is where the selected task shows its tick; GetSelectedTask finds
			// the current task only by the Checked state of these items.
			_TaskListMenu.ShowCheckMargin = true; 
			_TaskListMenu.ShowImageMargin = true;
			_TaskListMenu.AutoClose = true;
			_TaskListMenu.ShowItemToolTips = true;
			_TaskListMenu.AllowDrop = true;
			// Closing is cancelled while Hold is checked, so the menu stays open until Hold is
			// cleared.
			_TaskListMenu.Closing += new ToolStripDropDownClosingEventHandler(TaskListMenu_Closing);
			// Mono's menu hands no drag events on to its items, so it gives them to the task item
			// under the pointer; .NET raises them on the menu only away from such items.
			_TaskListMenu.DragOver += delegate(object sender, System.Windows.Forms.DragEventArgs e)
			{
				ToolStripItem item = _TaskListMenu.GetItemAt(_TaskListMenu.PointToClient(new Point(e.X, e.Y)));
				if (item != null && item.AllowDrop) { Task_DragOver(item, e); }
			};
			_TaskListMenu.DragDrop += delegate(object sender, System.Windows.Forms.DragEventArgs e)
			{
				ToolStripItem item = _TaskListMenu.GetItemAt(_TaskListMenu.PointToClient(new Point(e.X, e.Y)));
				if (item != null && item.AllowDrop) { Task_DragDrop(item, e); }
			};

			// Task bar icon
			_NotifyIcon = new NotifyIcon();
			_NotifyIcon.ContextMenuStrip = _TaskListMenu;
			// The icon starts in the off state, since no task is current until the user clicks
			// one.
			_NotifyIcon.Visible = true;
			_NotifyIcon.Icon = _IconOff;
			_NotifyIcon.MouseMove += new MouseEventHandler(NotifyIcon_MouseMove);
			_NotifyIcon.MouseClick += new MouseEventHandler(NotifyIcon_MouseClick);

			// Temporal buffer for notes to be added on finishing a task
			_NotesToAdd = string.Empty;

			// Clock
			_TimeWorkedToday = TimeSpan.Zero;

			// All ready
			UpdateContextMenu();
		}

		#region Create menu

		/// <summary>
		/// Build the task bar menu.
		/// </summary>
		private ToolStripItem[] CreateCommandsMenu()
		{
			// Get the menu icons
			// The menu icons are borrowed from the form resources of the dialogs they open, so
			// each entry shows the same icon as its window.
			ComponentResourceManager rm1 = new ComponentResourceManager(
						typeof(TasksManager));
			ComponentResourceManager rm2 = new ComponentResourceManager(
						typeof(SettingsDlg));
			ComponentResourceManager rm3 = new ComponentResourceManager(
						typeof(WeekReport));

			ImageList imageList = new ImageList();
			imageList.Images.Add(ItemExit, AppImages.GetIcon(AppImages.Icon.Cancel));
			imageList.Images.Add(ItemTaskManager, (System.Drawing.Icon)(
						rm1.GetObject("$this.Icon")));
			imageList.Images.Add(ItemSettings, (System.Drawing.Icon)(
						rm2.GetObject("$this.Icon")));
			imageList.Images.Add(ItemReports, (System.Drawing.Icon)(
						rm3.GetObject("$this.Icon")));
			imageList.Images.Add(ItemActions, AppImages.GetIcon(AppImages.Icon.AppCascade));

			// Build the list
			List<ToolStripItem> list = new List<ToolStripItem>(3);

			// Checkbox to hold the task list opened
			ToolStripMenuItem item0 = new ToolStripMenuItem("Hold");
			item0.CheckOnClick = false;
			item0.AllowDrop = false;
			item0.Name = ItemHold;
			item0.Font = new Font(item0.Font, FontStyle.Bold);
			item0.ToolTipText = "Click to do not close the task list.";
			item0.Click += new EventHandler(HoldItem_Click);
			list.Add(item0);

			// The menu exit item
			ToolStripMenuItem item1 = new ToolStripMenuItem
						("Exit", imageList.Images[ItemExit]);
			item1.AllowDrop = false;
			item1.Name = ItemExit;
			item1.ToolTipText = "Click to close CoTaskTracker.";
			item1.Click += new EventHandler(ExitItem_Click);
			list.Add(item1);

			// The menu tasks open submenu
			ToolStripMenuItem item2 = new ToolStripMenuItem
						("Open", imageList.Images[ItemActions]);
			// The name must be set before the item is given to a menu, because the handlers and
			// UpdateContextMenu find items by Name.
			item2.Name = ItemActions; // The name before because can not be set
									  // after assign it to a menu item.
			ContextMenuStrip subMenu = new ContextMenuStrip();
			subMenu.AllowDrop = false;
			subMenu.ShowCheckMargin = false;
			subMenu.ShowImageMargin = true;
			subMenu.AutoClose = true;
			subMenu.ItemClicked += new ToolStripItemClickedEventHandler(
						OpenSubMenu_ItemClicked);

			subMenu.Items.Add("Task manager", imageList.Images[ItemTaskManager]);
			subMenu.Items[0].Name = ItemTaskManager;
			subMenu.Items[0].ToolTipText = "Click to show or edit the task list.";
			subMenu.Items.Add("Reporter", imageList.Images[ItemReports]);
			subMenu.Items[1].Name = ItemReports;
			subMenu.Items[1].ToolTipText = "Click to generete a log report.";
			subMenu.Items.Add("Settings", imageList.Images[ItemSettings]);
			subMenu.Items[2].Name = ItemSettings;
			subMenu.Items[2].ToolTipText = "Click to edit the application options.";

			item2.DropDown = subMenu;
			list.Add(item2);

			return list.ToArray();
		}

		private void HoldItem_Click(object sender, EventArgs e)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			if (item == null) { return; }

			ContextMenuStrip menu = item.Owner as ContextMenuStrip;
			if (menu == null) { return; }
		
			// The check is set here and not through CheckOnClick, so TaskListMenu_Closing sees
			// Hold as checked and keeps the menu open while HoldForm is shown.
			item.CheckState = CheckState.Checked;

			HoldForm form = new HoldForm(_TaskListMenu);
			form.Show();
		}

		/// <summary>
		/// The menu item exit
		/// </summary>
		private void ExitItem_Click(object sender, EventArgs e)
		{
			// Handle any pending task
			if (_CurrentTask != null)
			{
				// The running task is stopped before the owner is told to exit, so its end time
				// and notes are logged first.
				SetOffTask(_CurrentTask);
			}

			// A tray icon still shown when the message loop ends keeps the process alive under Mono.
			_NotifyIcon.Visible = false;

			IconBarEventArgs args = new IconBarEventArgs();
			args.ExitClicked = true;
			// Send notification to owner (ExitClicked==true)
			if (_EventHandler != null) { _EventHandler(this, args); }
		}

		/// <summary>
		/// Main menu subitems clicked
		/// </summary>
		private void OpenSubMenu_ItemClicked(object sender,
					ToolStripItemClickedEventArgs e)
		{
			// Save changes
			_TaskCollection.SaveLogCollection(true);

			// Hide the main menu
			ContextMenuStrip subMenu = sender as ContextMenuStrip;
			// This closes only the Open submenu; the task menu closes on its own terms, which
			// depend on Hold.
			if (subMenu != null) { subMenu.Close(); }

			// Prepare the event handler args
			IconBarEventArgs args = new IconBarEventArgs();
			args.OpenItem = IconBarEventArgs.Open.None;

			// The menu item
			if (e.ClickedItem.Name == ItemTaskManager)
			{
				args.OpenItem = IconBarEventArgs.Open.TaskManager;
				// The task manager runs modally here, and the owner is still notified with
				// OpenItem set to TaskManager.
				RunTaskManager(null);
			}
			else if (e.ClickedItem.Name == ItemReports)
			{
				args.OpenItem = IconBarEventArgs.Open.ReportManager;
			}
			else if (e.ClickedItem.Name == ItemSettings)
			{
				args.OpenItem = IconBarEventArgs.Open.Settings;
			}

			// Force a garbage collection
			GC.Collect();

			// Send notification to owner if it is a tool tip form form
			if (_EventHandler != null) { _EventHandler(this, args); }
		}

		/// <summary>
		/// Show the task manager dialog and refresh the menu after it is closed.
		/// </summary>
		private void RunTaskManager(Task selectedTask)
		{
			// Instantiate the tasks edition window
			TasksManager form = new TasksManager(_TaskCollection);

			// selecte the task
			if (selectedTask != null)
			{
				form.SelectTask(selectedTask);
			}

			// Show the tasks editor dummy until is closed
			form.ShowDialog();
			form.Dispose();

			// Refresh the menu was changed for the task edition options
			ToolStripMenuItem selectedOldMenuTask = GetSelectedTask(_TaskListMenu);
			UpdateContextMenu();
			if (selectedOldMenuTask != null)
			{
				// Items are matched by Name, which is the task id, so a task renamed in the dialog
				// is still found.
				int index = _TaskListMenu.Items.IndexOfKey(selectedOldMenuTask.Name);
				// Index 0 is always the Hold item, so a task item can never be at index 0.
				if (index > 0)
				{
					ToolStripMenuItem item = (_TaskListMenu.Items[index] 
								as ToolStripMenuItem);
					if (item != null) { item.Checked = true; }
				}
			}
		}

		/// <summary>
		/// Create tasks menu items.
		/// </summary>
		/// <returns>An array of items that can de assigned to a ContextMenuStrip</returns>
		private ToolStripItem[] CreateTaskMenu()
		{
			// Get an image
			ImageList imageList = new ImageList();
			Assembly assembly = Assembly.GetExecutingAssembly();
			imageList.Images.Add("TaskBlue", new Icon(assembly.GetManifestResourceStream(
						"TaskTracker.Icons.TagBlue.ico")));

			// Build the list
			List<ToolStripItem> list = new List<ToolStripItem>(5);
			ToolStripMenuItem item;

			foreach (Task task in _TaskCollection)
			{
				if (task.Visible)
				{
					item = new ToolStripMenuItem(task.Name, imageList.Images["TaskBlue"]);
					// The item name holds the task id, and every handler looks the task up again
					// through _TaskCollection[item.Name].
					item.Name = task.Id;
					item.CheckOnClick = false;
					item.Click += new EventHandler(Task_Click);
					item.AllowDrop = true;
					item.MouseDown += new MouseEventHandler(Task_MouseDown);
					item.DragDrop += new System.Windows.Forms.DragEventHandler(Task_DragDrop);
					item.DragOver += new System.Windows.Forms.DragEventHandler(Task_DragOver);
					// CreateLinksSubmenu returns null when the task has no link files, so the item
					// then has no dropdown arrow (Mono throws on a null DropDown).
					ContextMenuStrip linksSubmenu = CreateLinksSubmenu(task);
					if (linksSubmenu != null) { item.DropDown = linksSubmenu; }
					list.Add(item);
				}
			}

			return list.ToArray();
		}

		private ContextMenuStrip CreateLinksSubmenu(Task task)
		{
			ContextMenuStrip subMenu = new ContextMenuStrip();
			subMenu.ShowCheckMargin = false;
			subMenu.ShowImageMargin = true;
			subMenu.ImageScalingSize = new System.Drawing.Size(19, 19);
			subMenu.AutoClose = true;
			subMenu.ItemClicked += new ToolStripItemClickedEventHandler(
						LinkSubMenu_ItemClicked);
			try
			{
				// Add items
				subMenu.Items.Add("-");
				string[] files = Directory.GetFiles(task.TaskFolder, "*.lnk");
				foreach (string filePath in files)
				{
					string fileName = Path.GetFileNameWithoutExtension(filePath);
					ToolStripMenuItem item = new ToolStripMenuItem();
					item.Name = ItemLinks;
					item.Text = fileName;
					item.Image = Icon.ExtractAssociatedIcon(filePath).ToBitmap();

					// To allow files with same name as taskname but un-linked, ie. notepad.exe
					if (!filePath.EndsWith(task.Name + ".lnk"))
					{
						subMenu.Items.Add(item);
					}
					else
					{
						subMenu.Items.Insert(1, item);
					}
				}

				// A count of 1 means only the separator is present, so no links were found and
				// null is returned.
				if (subMenu.Items.Count > 1)
				{
					// Items collected then add the label for the dragdrop guide
					subMenu.Items.Insert(0, new ToolStripLabel("Links"));
					subMenu.Items[0].ToolTipText = "Drag&Drop a "
								+ "file on the task name to copy or "
								+ "create a link file";
					return subMenu;
				}
			}
			catch (DirectoryNotFoundException)
			{
				System.Diagnostics.Trace.TraceWarning(
						"Directory '{0}' not found in "
								+ "CreateLinksSubmenu",
						task.TaskFolder);
			}
			catch (Exception e)
			{
				Utils.TraceUnhandledException(e);
			}

			return null;
		}

		static void SetToolTipToTask(Task task, ToolStripMenuItem item)
		{
			item.ToolTipText = task.Description;
			// A reminder that is set replaces the description in the tooltip.
			if (!string.IsNullOrEmpty(task.Reminder)) { item.ToolTipText = task.Reminder; }
			item.ToolTipText += Environment.NewLine +
					"Press middle mouse button to edit this task.";
		}

		void Task_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop, true))
			{
				// In KeyState, 4 is SHIFT and 8 is CTRL, so both must be held to offer a link
				// rather than a copy.
				if ((e.KeyState & (8 + 4)) == (8 + 4))
				{
					// CTRL+SHIFT key (Create links)
					e.Effect = DragDropEffects.Link;
				}
				else
				{
					// Copy
					e.Effect = DragDropEffects.Copy;
				}
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		void Task_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			ToolStripMenuItem item = (sender as ToolStripMenuItem);
			if (item == null) { return; }

			Task task = _TaskCollection[item.Name];
			// Here the test is equality, not a mask, so CTRL+SHIFT with any mouse button flag
			// still set falls through to copy.
			if (e.KeyState == (8 + 4)) // CTRL+SHIFT key
			{
				// Only links.
				string filePath;
				foreach (string nextFilePath in (string[])e.Data.GetData(
							DataFormats.FileDrop))
				{
					filePath = Path.Combine(task.TaskFolder,
								Path.GetFileNameWithoutExtension(nextFilePath) + ".lnk");
					Utils.CreateLink(filePath, nextFilePath);
					// The submenu is rebuilt after each link, so new links show without rebuilding
					// the whole menu.
					item.DropDown = CreateLinksSubmenu(task);
				}
			}
			else // Copy files
			{
				foreach (string nextFilePath in (string[])e.Data.GetData(
							DataFormats.FileDrop))
				{
					// A file of the same name already in the task folder is replaced, as a link is.
					File.Copy(nextFilePath,
								Path.Combine(task.TaskFolder,
								Path.GetFileName(nextFilePath)), true);
				}
			}
		}

		#endregion Create menu

		/// <summary>
		/// The selected task clicked
		/// </summary>
		/// <param name="sender">Check list item type expected.</param>
		private void Task_Click(object sender, EventArgs e)
		{
			// The user clicks on one task
			ToolStripMenuItem previousSelectedTaskItem = null;
			ToolStripMenuItem newSelectedTaskItem = null;
			ContextMenuStrip taskMenu = null;

			// Get sender
			newSelectedTaskItem = sender as ToolStripMenuItem;
			if (newSelectedTaskItem == null) { return; }
			taskMenu = newSelectedTaskItem.Owner as ContextMenuStrip;
			if (taskMenu == null) { return; }

			// Get task to set off
			previousSelectedTaskItem = GetSelectedTask(taskMenu);

			// A click on the task that is already checked stops it and leaves the user with no
			// current task.
			if (previousSelectedTaskItem == newSelectedTaskItem)
			{
				// New current task is none (Idle user); the notes dialog closed without OK leaves
				// the task running and checked.
				if (!SetOffTask(_CurrentTask)) { return; }

				// Turn off the current task
				newSelectedTaskItem.Checked = false;

				SetToolTipToTask(_CurrentTask, newSelectedTaskItem);

				_CurrentTask = null;
			}
			else
			{
				// Turn off the previous task (if one)
				if (previousSelectedTaskItem != null)
				{
					// The previous task is stopped before the new one is started, so only one task
					// is timed at any moment; while it runs no other task starts.
					if (!SetOffTask(_TaskCollection[previousSelectedTaskItem.Name])) { return; }
					previousSelectedTaskItem.Checked = false;

					// This runs before _CurrentTask is replaced, so the tooltip text comes from
					// the task that is still current.
					SetToolTipToTask(_CurrentTask, previousSelectedTaskItem);
				}

				// Set the new task (Allways check)
				newSelectedTaskItem.Checked = true;

				// New current task
				_CurrentTask = _TaskCollection[newSelectedTaskItem.Name];
				SetOnTask(_CurrentTask);
			}

			// Send notification to owner.
			if (_EventHandler != null)
			{
				IconBarEventArgs args = new IconBarEventArgs();
				args.TaskClicked = newSelectedTaskItem.Name;
				_EventHandler(this, args); // We don't need (no ref) else error accessing to thread.
			}
		}

		/// <summary>
		/// The edit dialog is ude only for editing notes or reminder
		/// Forever (unchecked by the user) reminder results only if
		/// the user change to other task and back again and confirm
		/// the show the dialog should b reset because is another activity.1
		/// CTRL + Click => One task forever
		/// SHIFT + CTRL + click => All task forever
		/// The user should es able to re-enable the forever options in settings dialog.
		/// </summary>
		/// <param name="sender">Check list item type expected.</param>
		private void Task_MouseDown(object sender, MouseEventArgs e)
		{
			ToolStripMenuItem item = null;
			ContextMenuStrip menu = null;

			item = sender as ToolStripMenuItem;
			if (item == null) { return; }
			menu = item.Owner as ContextMenuStrip;
			if (menu == null) { return; }

			// Only the middle button opens the editor; a left click still reaches Task_Click.
			if (e.Button != MouseButtons.Middle) { return; }

			// Edition creteria first
			Task task = _TaskCollection[item.Name];
			RunTaskManager(task);
		}

		/// <summary>
		/// Item clicked in link submenu. Open file link
		/// </summary>
		private void LinkSubMenu_ItemClicked(object sender,
					ToolStripItemClickedEventArgs e)
		{
			ContextMenuStrip subMenu = sender as ContextMenuStrip;
			ToolStripMenuItem item = subMenu.OwnerItem as ToolStripMenuItem;
			if (item == null) { return; }

			// Only link items open a file
			if (e.ClickedItem.Name != ItemLinks) { return; }

			// The path is rebuilt from the item text, which is the link's file name without its
			// extension.
			string filePath = Path.Combine(_TaskCollection[item.Name].TaskFolder,
						e.ClickedItem.Text + ".lnk");
			// Mono's shell execute opens no shortcut, so the shortcut's target is handed to the
			// desktop's opener, xdg-open.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
			{
				IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)
							new IWshRuntimeLibrary.WshShellClass().CreateShortcut(filePath);
				System.Diagnostics.Process.Start("xdg-open", "\"" + shortcut.TargetPath + "\"");
			}
			else
			{
				System.Diagnostics.Process.Start(filePath);
			}
		}

		/// <summary>
		/// Update the menu checked state
		/// We avoid call the clear and add range method when is not necesary
		/// to allow work with the programm with the menu opened.
		/// </summary>
		private void UpdateContextMenu()
		{
			_TaskListMenu.SuspendLayout();

			// Hold checked
			bool isHoldChecked = false;
			ToolStripMenuItem holdOption = (_TaskListMenu.Items[ItemHold] as
						ToolStripMenuItem);
			// The Hold state is read before Clear, because Clear discards the item that carries
			// it.
			if (holdOption != null && holdOption.Checked) { isHoldChecked = true; }

			// Set checked
			_TaskListMenu.Items.Clear();
			_TaskListMenu.Items.AddRange(CreateCommandsMenu());

			// When when hold is checked, the window form the task edtion is opened
			// and because we do not add a new hold item to the menu the form that
			// removes and then re-add the hold option it unchecked
			if (isHoldChecked)
			{
				// The rebuilt Hold item is checked again and hidden, so the menu stays open while
				// HoldForm keeps its own hold control.
				ToolStripMenuItem holdOption2 = (_TaskListMenu.Items[ItemHold] as
							ToolStripMenuItem);
				if (holdOption2 != null)
				{
					holdOption2.CheckState = CheckState.Checked;
					holdOption2.Visible = false;
				}
			}

			// The separator divides the command items from the task items; GetSelectedTask skips
			// it because it is not a ToolStripMenuItem.
			_TaskListMenu.Items.Add("-");
			_TaskListMenu.Items.AddRange(CreateTaskMenu());

			_TaskListMenu.ResumeLayout(true);
		}

		/// <summary>
		/// Get selected item in menu
		/// </summary>
		static ToolStripMenuItem GetSelectedTask(ContextMenuStrip menu)
		{
			// For task id prefix task_guid
			foreach (ToolStripItem item in menu.Items)
			{
				ToolStripMenuItem subitem = (item as ToolStripMenuItem);
				// Hold is excluded because it also uses the checked state but is not a task.
				if (subitem != null && subitem.Checked && subitem.Name != ItemHold)
				{
					return subitem;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Call this method when user selects a task.
		/// Will check for the task Query state and creation date options.
		/// Shows the task description.
		/// Show Query dialog (on demand) and trace it on log.
		/// Set on task clock and image changes.
		/// </summary>
		/// <param name="task"></param>
		private void SetOnTask(Task task)
		{
			// No task can not set on
			if (task == null) { throw new Exception("Task is null and can not set off."); }

			// Reminder
			if (task.QueryReminder && !String.IsNullOrEmpty(task.Reminder))
			{
				MessageBox.Show(task.Reminder,
								"Reminder for " + task.Name,
								MessageBoxButtons.OK,
								MessageBoxIcon.Information);
			}

			// Reset old notes
			_NotesToAdd = string.Empty;

			// Set on the task and save
			_TaskCollection.SetOnTask(task);

			// The image is on
			_NotifyIcon.Icon = _IconOn;
		}

		/// <summary>
		/// Call this method when user selects a task link (close vs idle).
		/// Ask for additional comments and add notes to log.
		/// Update the work session time and fill the status bar in the form.
		/// Set off clock.
		/// </summary>
		/// <param name="task">Task instance</param>
		/// <remarks>Can not call SetOnTask inside this function if you change
		/// to another task because Gui is already locked and shows the query
		/// dialog runs in background => application hangup</remarks>
		/// <returns>False when the notes dialog is closed without OK and the task runs on</returns>
		private bool SetOffTask(Task task)
		{
			// No task can not set off (Used this in closing)
			if (task == null) { return true; }
			
			// We don't add notes on Idle (cleaning in SetOnTask)
			string newNotes = string.Empty;
			string newReminder = string.Empty;

			// The add notes dialog
			// Ask for notes when active and reminder and update it for next time
			// or closing (idle activity can not be stopped!)
			if (task.QueryReminder)
			{
				using (IntroNotes form = new IntroNotes())
				{
					form.Reminder = task.Reminder;
					form.Notes = _NotesToAdd;
					form.Text = "Entry notes for task " + task.Name;
					// Cancelling the dialog returns before the task is stopped, so the clock keeps
					// running and the icon stays on.
					if (DialogResult.OK != form.ShowDialog()) { return false; }

					newNotes = form.Notes;
					newReminder = form.Reminder;
					task.QueryReminder = form.IsShowAgain;
				}
			}

			//  Idle work time
			_TimeWorkedToday += task.GetTimeSpan();

			// Set the task off
			_TaskCollection.SetOffTask(task, newNotes, newReminder);

			// Is off already
			_NotifyIcon.Icon = _IconOff;
			return true;
		}

		public void SetIdleOn()
		{
			if (_CurrentTask != null)
			{
				_TaskCollection.SetIdleOnTask(_CurrentTask);
				// Idle is marked only while a task is running; with no current task the icon stays
				// off.
				_NotifyIcon.Icon = _IconIdle;
			}
		}

		public void SetIdleOff()
		{
			if (_CurrentTask != null)
			{
				_TaskCollection.SetIdleOffTask(_CurrentTask);
				_NotifyIcon.Icon = _IconOn;
			}
		}

		#region Events

		//create the event... idl generator
		public event IconBarEventHandler EventHandler
		{
			// The accessors are synchronized on this instance, so adding and removing handlers
			// from several threads do not race on the delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { _EventHandler += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { _EventHandler -= value; }
		}

		private void NotifyIcon_MouseMove(object sender, MouseEventArgs e)
		{
			// Update notify icon text with task work time and update clock.
			if ( _CurrentTask != null)
			{
				TimeSpan taskWorkTime = _CurrentTask.GetTimeSpan();
				try
				{
					// Hours and Minutes drop whole days, so a total of 25h 10m is shown as 1h 10m.
					TimeSpan activityWorkTime = _TimeWorkedToday + taskWorkTime;
					// The name is cut to 37 characters, so with the longest times (23h 59m) the text
					// stays under the 64 characters that NotifyIcon takes.
					string name = _CurrentTask.Name.Length > 37 ?
								_CurrentTask.Name.Substring(0, 37) : _CurrentTask.Name;
					_NotifyIcon.Text = string.Format("Task: {0} - " +
								"{1}h {2}m ",
								name,
								taskWorkTime.Hours,
								taskWorkTime.Minutes);
					_NotifyIcon.Text += string.Format("/ {0}h {1}m",
								activityWorkTime.Hours,
								activityWorkTime.Minutes);
				}
				catch (Exception ex)
				{
					Utils.TraceUnhandledException(ex);
					// Setting NotifyIcon.Text throws when the text has 64 characters or more; the
					// failure is only traced.
					System.Diagnostics.Trace.TraceWarning("Exception to set the text "
									+ "to the NotifyIcon");
				}
			}
			else
			{
				_NotifyIcon.Text = Application.ProductName + Environment.NewLine +
					"Press right mouse button to show the menu.";
			}
		}

		private void NotifyIcon_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				if (_CurrentTask != null)
				{
					IntroText form = new IntroText();
					form.Text = string.Format("Edit current log for task: {0}",
								_CurrentTask.Name);
					form.TextString = _NotesToAdd;
					// Empty text is ignored, so notes that were collected are never cleared from
					// this dialog.
					if (form.ShowDialog() == DialogResult.OK &&
								!string.IsNullOrEmpty(form.TextString))
					{
						_NotesToAdd = form.TextString;
					}
				}
			}
		}

		#endregion Events

		#region Menu events

		private void TaskListMenu_Closing(object sender,
					ToolStripDropDownClosingEventArgs e)
		{
			ContextMenuStrip menu = sender as ContextMenuStrip;
			if (menu != null)
			{
				ToolStripMenuItem holdOption = (menu.Items[ItemHold] as
							ToolStripMenuItem);
				if (holdOption != null)
				{
					if (holdOption.Checked)
					{
						e.Cancel = true;
						return;
					}
					else
					{
						e.Cancel = false;
					}
				}
			}
		}

		#endregion Menu events
	}
}
