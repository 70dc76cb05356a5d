/*
 * Dialog that gathers a reminder and log notes for a task. The OK button closes it, and the caller
 * reads the check box through IsShowAgain. Callers fill and read Notes and Reminder, which pass
 * straight through to the two text boxes. The reminder and notes groups share the height left
 * above the button in a 60 to 40 split, which is applied on every resize and once more on load.
 */
#region Using Directives
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace TaskTracker
{
    /// <summary>
    ///     Show notes to be saved in task log
    /// </summary>
    public class IntroNotes : Form
    {
        #region Designer Code
        private IContainer components;

        void InitializeComponent()
        {
            ComponentResourceManager resources = 
                new ComponentResourceManager(typeof(IntroNotes));
            this.chkNotShow = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.grpNotes = new System.Windows.Forms.GroupBox();
            this.txtNotes = new System.Windows.Forms.TextBox();
            this.grpReminder = new System.Windows.Forms.GroupBox();
            this.btnEraseReminder = new System.Windows.Forms.Button();
            this.txtReminder = new System.Windows.Forms.TextBox();
            this.grpNotes.SuspendLayout();
            this.grpReminder.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkNotShow
            // 
            this.chkNotShow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkNotShow.AutoSize = true;
            this.chkNotShow.Location = new System.Drawing.Point(15, 256);
            this.chkNotShow.Name = "chkNotShow";
            this.chkNotShow.Size = new System.Drawing.Size(222, 17);
            this.chkNotShow.TabIndex = 3;
            this.chkNotShow.Text = "Do not show this dialog for this task again";
            this.chkNotShow.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button1.Location = new System.Drawing.Point(264, 248);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(64, 25);
            this.button1.TabIndex = 4;
            this.button1.Text = "OK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // grpNotes
            // 
            this.grpNotes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpNotes.Controls.Add(this.txtNotes);
            this.grpNotes.Location = new System.Drawing.Point(12, 128);
            this.grpNotes.Name = "grpNotes";
            this.grpNotes.Size = new System.Drawing.Size(314, 110);
            this.grpNotes.TabIndex = 7;
            this.grpNotes.TabStop = false;
            this.grpNotes.Text = "Notes for entry log";
            // 
            // txtNotes
            // 
            this.txtNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNotes.Location = new System.Drawing.Point(6, 19);
            this.txtNotes.Multiline = true;
            this.txtNotes.Name = "txtNotes";
            this.txtNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtNotes.Size = new System.Drawing.Size(300, 85);
            this.txtNotes.TabIndex = 2;
            // 
            // grpReminder
            // 
            this.grpReminder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpReminder.Controls.Add(this.btnEraseReminder);
            this.grpReminder.Controls.Add(this.txtReminder);
            this.grpReminder.Location = new System.Drawing.Point(12, 12);
            this.grpReminder.Name = "grpReminder";
            this.grpReminder.Size = new System.Drawing.Size(314, 110);
            this.grpReminder.TabIndex = 8;
            this.grpReminder.TabStop = false;
            this.grpReminder.Text = "Reminder for when task start again";
            // 
            // btnEraseReminder
            // 
            this.btnEraseReminder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnEraseReminder.CausesValidation = false;
            this.btnEraseReminder.Location = new System.Drawing.Point(251, 84);
            this.btnEraseReminder.Name = "btnEraseReminder";
            this.btnEraseReminder.Size = new System.Drawing.Size(55, 20);
            this.btnEraseReminder.TabIndex = 8;
            this.btnEraseReminder.Text = "Clear";
            this.btnEraseReminder.UseVisualStyleBackColor = true;
            this.btnEraseReminder.Click += new System.EventHandler(this.btnEraseReminder_Click);
            // 
            // txtReminder
            // 
            this.txtReminder.AcceptsReturn = true;
            this.txtReminder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtReminder.Location = new System.Drawing.Point(6, 19);
            this.txtReminder.Multiline = true;
            this.txtReminder.Name = "txtReminder";
            this.txtReminder.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtReminder.Size = new System.Drawing.Size(300, 59);
            this.txtReminder.TabIndex = 1;
            // 
            // IntroNotes
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(342, 285);
            this.Controls.Add(this.grpReminder);
            this.Controls.Add(this.grpNotes);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.chkNotShow);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(335, 210);
            this.Name = "IntroNotes";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Intro";
            this.Resize += new System.EventHandler(this.EntryNotes_Resize);
            this.grpNotes.ResumeLayout(false);
            this.grpNotes.PerformLayout();
            this.grpReminder.ResumeLayout(false);
            this.grpReminder.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        CheckBox chkNotShow;
        Button button1;
        GroupBox grpNotes;
        TextBox txtNotes;
        GroupBox grpReminder;
        Button btnEraseReminder;
        TextBox txtReminder; 
        #endregion
        /// <summary>
        ///     Create a new IntroNotes object.
        /// </summary>
        public IntroNotes()
        {
            InitializeComponent();
        }
        /// <summary>
        ///     Mono scales the groups after the Resize handler ran, so the layout is set again.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EntryNotes_Resize(this, e);
        }
        /// <summary>
        ///     Close notes
        /// </summary>
        void button1_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        ///     User note to be saved in task
        /// </summary>
        public string Notes 
        {
            get { return txtNotes.Text; } 
            set { txtNotes.Text = value; }
        }
        /// <summary>
        ///     User reminder to be saved in task 
        ///     Displayed every time the task starts
        /// </summary>
        public string Reminder
        {
            get { return txtReminder.Text; }
            set { txtReminder.Text = value; }
        }
        /// <summary>
        ///     USer show this dialog for this task again
        /// </summary>
        public bool IsShowAgain { get { return !chkNotShow.Checked; } }
        /// <summary>
        ///     Ercae text in reminder tet box
        /// </summary>
        void btnEraseReminder_Click(object sender, EventArgs e)
        {
            txtReminder.Clear();
        }
        /// <summary>
        /// Adjusts reminder and notes text box sizes
        /// </summary>
        void EntryNotes_Resize(object sender, EventArgs e)
        {
            // Skipped while minimized, so the groups keep the layout they had before.
            if (WindowState != FormWindowState.Minimized)
            {
                // Height left for both groups is the client height minus the reminder group's top
                // margin, two 6-pixel gaps, the button and a 12-pixel bottom margin; at the
                // designed height of 285 with a 25-pixel button, that is 285-12-6-25-6-12 = 224.
                int size = ClientSize.Height - grpReminder.Top - 6 - button1.Height - 6 - 12;
                // With 224 the reminder gets 134 and the notes get 89; the casts truncate, so one
                // pixel of the total can go unused.
                grpReminder.Height = (int)(size * 0.6);
                grpNotes.Height = (int)(size * 0.4);
                // The notes group follows the reminder with a 6-pixel gap, here at 12+134+6 = 152.
                grpNotes.Top = grpReminder.Top + grpReminder.Height + 6;
            }
        }
        /// <summary>
        /// Release all resources.
        /// </summary>
        /// <param name="disposing">
        ///     true if managed resources should be disposed.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
