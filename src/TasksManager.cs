/*
 * Lists the tasks of a TaskCollection on the left and edits the selected one in the group box on
 * the right, writing each change into that Task as the control's event fires. Add and Remove
 * change the collection, the task folders and the list together. ShowSelectedTask refills every
 * field and the link list from the selected task while _Updating is set, so the change events it
 * causes write nothing back. Each edit handler checks that flag before touching the task.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TaskTracker
{
    /// <summary>
    /// Shows and edits the task list. Every edit goes at once into the selected task of the
    /// collection it was given.
    /// </summary>
    public class TasksManager : System.Windows.Forms.Form
    {
        #region Private variables

        /// <summary>
        /// The caller's collection, changed in place by Add, Remove and the link checks; lstTasks
        /// holds the same Task objects, in collection order at start.
        /// </summary>
        private TaskCollection _TaskCollection;
        // Set while the controls are filled from a task, so their events do not write it back.
        private bool _Updating;
        private System.Windows.Forms.ListBox lstTasks;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.GroupBox grpTask;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.CheckBox chkVisible;
        private System.Windows.Forms.CheckBox chkQueryReminder;
        private System.Windows.Forms.Label lblReminder;
        private System.Windows.Forms.TextBox txtReminder;
        private System.Windows.Forms.Label lblLinks;
        private System.Windows.Forms.CheckedListBox clbLinks;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructors

        /// <summary>
        /// Only builds the controls; the public constructor chains here first so the controls exist
        /// before it fills lstTasks.
        /// </summary>
        protected TasksManager()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        public TasksManager(TaskCollection taskCollection)
            : this()
        {
            _TaskCollection = taskCollection;
            // Nothing is selected after filling, so the call below clears and disables the task
            // fields and Remove until a task is picked.
            foreach (Task task in _TaskCollection)
            {
                lstTasks.Items.Add(task);
            }
            ShowSelectedTask();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Setting SelectedItem to a listed task raises SelectedIndexChanged, which fills the
        /// fields through ShowSelectedTask.
        /// </summary>
        public void SelectTask(Task task)
        {
            lstTasks.SelectedItem = task;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TasksManager));
            this.lstTasks = new System.Windows.Forms.ListBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.grpTask = new System.Windows.Forms.GroupBox();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.chkVisible = new System.Windows.Forms.CheckBox();
            this.chkQueryReminder = new System.Windows.Forms.CheckBox();
            this.lblReminder = new System.Windows.Forms.Label();
            this.txtReminder = new System.Windows.Forms.TextBox();
            this.lblLinks = new System.Windows.Forms.Label();
            this.clbLinks = new System.Windows.Forms.CheckedListBox();
            this.grpTask.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstTasks
            // 
            this.lstTasks.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lstTasks.IntegralHeight = false;
            this.lstTasks.Location = new System.Drawing.Point(12, 12);
            this.lstTasks.Name = "lstTasks";
            this.lstTasks.Size = new System.Drawing.Size(180, 275);
            this.lstTasks.TabIndex = 1;
            this.lstTasks.SelectedIndexChanged += new System.EventHandler(this.lstTasks_SelectedIndexChanged);
            // 
            // btnAdd
            // 
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnAdd.Location = new System.Drawing.Point(12, 293);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(85, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnRemove.Location = new System.Drawing.Point(107, 293);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(85, 23);
            this.btnRemove.TabIndex = 3;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnClose.Location = new System.Drawing.Point(439, 293);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(65, 23);
            this.btnClose.TabIndex = 5;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // grpTask
            // 
            this.grpTask.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpTask.Controls.Add(this.lblName);
            this.grpTask.Controls.Add(this.txtName);
            this.grpTask.Controls.Add(this.lblDescription);
            this.grpTask.Controls.Add(this.txtDescription);
            this.grpTask.Controls.Add(this.chkVisible);
            this.grpTask.Controls.Add(this.chkQueryReminder);
            this.grpTask.Controls.Add(this.lblReminder);
            this.grpTask.Controls.Add(this.txtReminder);
            this.grpTask.Controls.Add(this.lblLinks);
            this.grpTask.Controls.Add(this.clbLinks);
            this.grpTask.Location = new System.Drawing.Point(204, 6);
            this.grpTask.Name = "grpTask";
            this.grpTask.Size = new System.Drawing.Size(300, 281);
            this.grpTask.TabIndex = 4;
            this.grpTask.TabStop = false;
            this.grpTask.Text = "Task";
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(6, 19);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(38, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "Name:";
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(90, 16);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(204, 20);
            this.txtName.TabIndex = 1;
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Location = new System.Drawing.Point(6, 45);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(63, 13);
            this.lblDescription.TabIndex = 2;
            this.lblDescription.Text = "Description:";
            // 
            // txtDescription
            // 
            this.txtDescription.AcceptsReturn = true;
            this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDescription.Location = new System.Drawing.Point(90, 42);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDescription.Size = new System.Drawing.Size(204, 40);
            this.txtDescription.TabIndex = 3;
            this.txtDescription.TextChanged += new System.EventHandler(this.txtDescription_TextChanged);
            // 
            // chkVisible
            // 
            this.chkVisible.AutoSize = true;
            this.chkVisible.Location = new System.Drawing.Point(9, 88);
            this.chkVisible.Name = "chkVisible";
            this.chkVisible.Size = new System.Drawing.Size(112, 17);
            this.chkVisible.TabIndex = 4;
            this.chkVisible.Text = "Shown in the menu";
            this.chkVisible.UseVisualStyleBackColor = true;
            this.chkVisible.CheckedChanged += new System.EventHandler(this.chkVisible_CheckedChanged);
            // 
            // chkQueryReminder
            // 
            this.chkQueryReminder.AutoSize = true;
            this.chkQueryReminder.Location = new System.Drawing.Point(150, 88);
            this.chkQueryReminder.Name = "chkQueryReminder";
            this.chkQueryReminder.Size = new System.Drawing.Size(125, 17);
            this.chkQueryReminder.TabIndex = 5;
            this.chkQueryReminder.Text = "Ask for notes on stop";
            this.chkQueryReminder.UseVisualStyleBackColor = true;
            this.chkQueryReminder.CheckedChanged += new System.EventHandler(this.chkQueryReminder_CheckedChanged);
            // 
            // lblReminder
            // 
            this.lblReminder.AutoSize = true;
            this.lblReminder.Location = new System.Drawing.Point(6, 114);
            this.lblReminder.Name = "lblReminder";
            this.lblReminder.Size = new System.Drawing.Size(55, 13);
            this.lblReminder.TabIndex = 6;
            this.lblReminder.Text = "Reminder:";
            // 
            // txtReminder
            // 
            this.txtReminder.AcceptsReturn = true;
            this.txtReminder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtReminder.Location = new System.Drawing.Point(90, 111);
            this.txtReminder.Multiline = true;
            this.txtReminder.Name = "txtReminder";
            this.txtReminder.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtReminder.Size = new System.Drawing.Size(204, 40);
            this.txtReminder.TabIndex = 7;
            this.txtReminder.TextChanged += new System.EventHandler(this.txtReminder_TextChanged);
            // 
            // lblLinks
            // 
            this.lblLinks.AutoSize = true;
            this.lblLinks.Location = new System.Drawing.Point(6, 157);
            this.lblLinks.Name = "lblLinks";
            this.lblLinks.Size = new System.Drawing.Size(70, 13);
            this.lblLinks.TabIndex = 8;
            this.lblLinks.Text = "Linked tasks:";
            // 
            // clbLinks
            // 
            this.clbLinks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.clbLinks.CheckOnClick = true;
            this.clbLinks.IntegralHeight = false;
            this.clbLinks.Location = new System.Drawing.Point(90, 157);
            this.clbLinks.Name = "clbLinks";
            this.clbLinks.Size = new System.Drawing.Size(204, 116);
            this.clbLinks.TabIndex = 9;
            this.clbLinks.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.clbLinks_ItemCheck);
            // 
            // TasksManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(516, 328);
            this.Controls.Add(this.lstTasks);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.grpTask);
            this.Controls.Add(this.btnClose);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "TasksManager";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Task manager";
            this.grpTask.ResumeLayout(false);
            this.grpTask.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region ADD and REMOVE

        /// <summary>
        /// A new task gets Task.DefaultName and an empty string, joins the collection, gets its
        /// folder, and is then listed and selected so its fields open for editing.
        /// </summary>
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            Task task = new Task(Task.DefaultName, string.Empty);
            _TaskCollection.Add(task);
            task.CreateTaskFolder();
            lstTasks.Items.Add(task);
            SelectTask(task);
        }

        private void btnRemove_Click(object sender, System.EventArgs e)
        {
            // With nothing selected the click does nothing; Remove is disabled then anyway.
            Task task = lstTasks.SelectedItem as Task;
            if (task == null) { return; }

            // No other task may start, idle or stop a task that is gone.
            foreach (Task other in _TaskCollection)
            {
                // Runs for every task in the collection, the removed one included, before it
                // leaves the collection.
                _TaskCollection.UnLinkTasks(other, task);
            }
            // After the folder, collection entry and list item go, ShowSelectedTask refreshes the
            // fields from the list's new selection and clears them if none is selected.
            task.DeleteTaskFolder();
            _TaskCollection.Remove(task);
            lstTasks.Items.Remove(task);
            ShowSelectedTask();
        }

        #endregion

        #region Task edition

        private void lstTasks_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Skipped while _Updating is set, as when txtName_TextChanged replaces the list item,
            // so the fields are not refilled in the middle of an edit.
            if (!_Updating) { ShowSelectedTask(); }
        }

        private void txtName_TextChanged(object sender, System.EventArgs e)
        {
            // Also skipped while ShowSelectedTask sets the box, which would otherwise rename the
            // task to the text it just read.
            if (_Updating) { return; }
            // The Name setter renames the folder shortcut, and ignores an empty name.
            Task task = (Task)lstTasks.SelectedItem;
            task.Name = txtName.Text;
            // The item is set again so the list shows the new name.
            _Updating = true;
            // _Updating stays set around the replace so any selection event it raises does not
            // refill every field while the user is typing.
            lstTasks.Items[lstTasks.SelectedIndex] = task;
            _Updating = false;
        }

        private void txtDescription_TextChanged(object sender, System.EventArgs e)
        {
            // Each of these handlers writes one field straight into the selected task; the casts
            // assume a selection, which the disabled group box ensures when there is none.
            if (!_Updating) { ((Task)lstTasks.SelectedItem).Description = txtDescription.Text; }
        }

        private void chkVisible_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!_Updating) { ((Task)lstTasks.SelectedItem).Visible = chkVisible.Checked; }
        }

        private void chkQueryReminder_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!_Updating) { ((Task)lstTasks.SelectedItem).QueryReminder = chkQueryReminder.Checked; }
        }

        private void txtReminder_TextChanged(object sender, System.EventArgs e)
        {
            if (!_Updating) { ((Task)lstTasks.SelectedItem).Reminder = txtReminder.Text; }
        }

        private void clbLinks_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
        {
            // ItemCheck fires before the row's state changes, so e.NewValue, not the row's current
            // check, tells which way the click went.
            if (_Updating) { return; }
            Task task = (Task)lstTasks.SelectedItem;
            // Rows hold the Task objects themselves, as ShowSelectedTask adds them, so the cast
            // gives the other task directly.
            Task linkedTask = (Task)clbLinks.Items[e.Index];
            // Checked links the selected task to that row's task, selected task first; any other
            // new state unlinks them.
            if (e.NewValue == CheckState.Checked)
            {
                _TaskCollection.LinkTasks(task, linkedTask);
            }
            else
            {
                _TaskCollection.UnLinkTasks(task, linkedTask);
            }
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Fills the task fields from the selected task; with none they are cleared and disabled.
        /// </summary>
        private void ShowSelectedTask()
        {
            Task task = lstTasks.SelectedItem as Task;
            // Set before any control is touched, since every assignment below can raise a change
            // event whose handler would write the value, or a blank, back into a task.
            _Updating = true;
            // Remove and the fields are enabled together, so the edit and remove handlers only run
            // with a task selected; with none, texts become empty and both boxes unchecked.
            grpTask.Enabled = btnRemove.Enabled = (task != null);
            txtName.Text = (task != null) ? task.Name : string.Empty;
            txtDescription.Text = (task != null) ? task.Description : string.Empty;
            chkVisible.Checked = (task != null) && task.Visible;
            chkQueryReminder.Checked = (task != null) && task.QueryReminder;
            txtReminder.Text = (task != null) ? task.Reminder : string.Empty;
            // The other tasks, checked when the selected task is linked to them.
            clbLinks.Items.Clear();
            if (task != null)
            {
                foreach (Task other in _TaskCollection)
                {
                    // Equals decides which task is left out of its own link list.
                    if (!other.Equals(task))
                    {
                        // A row is checked when the selected task's LinkedTasks holds that task's
                        // Id; with tasks A, B and C and A selected, rows B and C appear, each
                        // checked if A links to it.
                        clbLinks.Items.Add(other, task.LinkedTasks.Contains(other.Id));
                    }
                }
            }
            // Cleared only after the link rows are added, since adding a row with a check state
            // can raise ItemCheck, which would otherwise link the tasks again.
            _Updating = false;
        }

        #endregion
    }
}
