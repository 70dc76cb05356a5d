/*
 * Edits a Settings object in a small form. The constructor takes the caller's Settings, or loads
 * one from the given file, and UpdateDialog copies its values into the controls. OK copies the
 * controls back through UpdateSettings, saves to the same file name and closes with
 * DialogResult.OK. Settings holds idle and backup times in seconds, but the dialog shows them in
 * minutes, so they are divided by 60 on the way in and multiplied by 60 on the way out. Default
 * and Cancel never touch _Settings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace TaskTracker
{
    public class SettingsDlg : System.Windows.Forms.Form
    {        
        #region Private variables

        /// <summary>
        /// The object being edited. When the caller supplies it, OK changes that instance in place
        /// as well as saving it.
        /// </summary>
        private Settings _Settings;
        /// <summary>
        /// File that OK saves to, and the one read when no Settings object is passed in.
        /// </summary>
        private string _FileName;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.CheckBox chkLockOnIdle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numTimer;
        private System.Windows.Forms.Label lblTimer;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numIdleTime;
        private System.Windows.Forms.Label lblIdleTime;
        private System.Windows.Forms.CheckBox chkStartWithWindows;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown numBackUpTime;
        private System.Windows.Forms.Label lblBackUpTime;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructors

        /// <summary>
        /// Only builds the controls; the public constructor chains here so they exist before
        /// UpdateDialog writes to them.
        /// </summary>
        protected SettingsDlg()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        public SettingsDlg(Settings settings, string settingsFile)
            : this()
        {
            _FileName = settingsFile;
            // A null argument means the settings are read from settingsFile instead.
            if (settings != null)
            {
                _Settings = settings;
            }
            else
            {
                _Settings = Settings.Load(settingsFile);
            }
            UpdateDialog( _Settings);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from a finalizer.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsDlg));
            this.chkLockOnIdle = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.numTimer = new System.Windows.Forms.NumericUpDown();
            this.lblTimer = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.numIdleTime = new System.Windows.Forms.NumericUpDown();
            this.lblIdleTime = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnDefault = new System.Windows.Forms.Button();
            this.chkStartWithWindows = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.numBackUpTime = new System.Windows.Forms.NumericUpDown();
            this.lblBackUpTime = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTimer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIdleTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBackUpTime)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            groupBox1.Controls.Add(this.label3);
            groupBox1.Controls.Add(this.numBackUpTime);
            groupBox1.Controls.Add(this.lblBackUpTime);
            groupBox1.Controls.Add(this.chkLockOnIdle);
            groupBox1.Controls.Add(this.label1);
            groupBox1.Controls.Add(this.numTimer);
            groupBox1.Controls.Add(this.lblTimer);
            groupBox1.Controls.Add(this.label2);
            groupBox1.Controls.Add(this.numIdleTime);
            groupBox1.Controls.Add(this.lblIdleTime);
            groupBox1.Location = new System.Drawing.Point(12, 12);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(329, 128);
            groupBox1.TabIndex = 10;
            groupBox1.TabStop = false;
            // 
            // chkLockOnIdle
            // 
            this.chkLockOnIdle.AutoSize = true;
            this.chkLockOnIdle.Location = new System.Drawing.Point(31, 70);
            this.chkLockOnIdle.Name = "chkLockOnIdle";
            this.chkLockOnIdle.Size = new System.Drawing.Size(166, 17);
            this.chkLockOnIdle.TabIndex = 3;
            this.chkLockOnIdle.Text = "Lock workstation on idle time.";
            this.chkLockOnIdle.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(277, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 13);
            this.label1.TabIndex = 15;
            this.label1.Text = "seconds";
            // 
            // numTimer
            // 
            this.numTimer.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numTimer.Location = new System.Drawing.Point(210, 14);
            this.numTimer.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.numTimer.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numTimer.Name = "numTimer";
            this.numTimer.Size = new System.Drawing.Size(63, 20);
            this.numTimer.TabIndex = 1;
            this.numTimer.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // lblTimer
            // 
            this.lblTimer.AutoSize = true;
            this.lblTimer.Location = new System.Drawing.Point(6, 16);
            this.lblTimer.Name = "lblTimer";
            this.lblTimer.Size = new System.Drawing.Size(124, 13);
            this.lblTimer.TabIndex = 14;
            this.lblTimer.Text = "Check for idle time each:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(277, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(43, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "minutes";
            // 
            // numIdleTime
            // 
            this.numIdleTime.DecimalPlaces = 2;
            this.numIdleTime.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numIdleTime.Location = new System.Drawing.Point(210, 44);
            this.numIdleTime.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.numIdleTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numIdleTime.Name = "numIdleTime";
            this.numIdleTime.Size = new System.Drawing.Size(63, 20);
            this.numIdleTime.TabIndex = 2;
            this.numIdleTime.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // lblIdleTime
            // 
            this.lblIdleTime.AutoSize = true;
            this.lblIdleTime.Location = new System.Drawing.Point(6, 46);
            this.lblIdleTime.Name = "lblIdleTime";
            this.lblIdleTime.Size = new System.Drawing.Size(176, 13);
            this.lblIdleTime.TabIndex = 10;
            this.lblIdleTime.Text = "Set task in idle mode when passing:";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(272, 173);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(69, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(12, 173);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(69, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnDefault
            // 
            this.btnDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDefault.Location = new System.Drawing.Point(197, 173);
            this.btnDefault.Name = "btnDefault";
            this.btnDefault.Size = new System.Drawing.Size(69, 23);
            this.btnDefault.TabIndex = 8;
            this.btnDefault.Text = "Default";
            this.btnDefault.UseVisualStyleBackColor = true;
            this.btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // chkStartWithWindows
            // 
            this.chkStartWithWindows.AutoSize = true;
            this.chkStartWithWindows.Location = new System.Drawing.Point(21, 146);
            this.chkStartWithWindows.Name = "chkStartWithWindows";
            this.chkStartWithWindows.Size = new System.Drawing.Size(207, 17);
            this.chkStartWithWindows.TabIndex = 5;
            this.chkStartWithWindows.Text = "Auto-execute in each boot-up session.";
            this.chkStartWithWindows.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(277, 99);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(43, 13);
            this.label3.TabIndex = 18;
            this.label3.Text = "minutes";
            // 
            // numBackUpTime
            // 
            this.numBackUpTime.DecimalPlaces = 2;
            this.numBackUpTime.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numBackUpTime.Location = new System.Drawing.Point(210, 97);
            this.numBackUpTime.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.numBackUpTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numBackUpTime.Name = "numBackUpTime";
            this.numBackUpTime.Size = new System.Drawing.Size(63, 20);
            this.numBackUpTime.TabIndex = 4;
            this.numBackUpTime.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // lblBackUpTime
            // 
            this.lblBackUpTime.AutoSize = true;
            this.lblBackUpTime.Location = new System.Drawing.Point(6, 99);
            this.lblBackUpTime.Name = "lblBackUpTime";
            this.lblBackUpTime.Size = new System.Drawing.Size(74, 13);
            this.lblBackUpTime.TabIndex = 17;
            this.lblBackUpTime.Text = "Backup each:";
            // 
            // SettingsDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(353, 208);
            this.Controls.Add(this.chkStartWithWindows);
            this.Controls.Add(groupBox1);
            this.Controls.Add(this.btnDefault);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Settings";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTimer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numIdleTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBackUpTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region OK and CANCEL and DEFAULT

        private void btnDefault_Click(object sender, System.EventArgs e)
        {
            Default();
        }

        /// <summary>
        /// UpdateSettings must run before Save so the file holds the values on screen; setting
        /// DialogResult closes the dialog when it is shown modally.
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            UpdateSettings();
            _Settings.Save(_FileName);
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// NumericUpDown.Value throws when given a value outside Minimum..Maximum. For example,
        /// IdleTime 30 s gives 0.5 min, below the minimum of 1, so the catch falls back to
        /// defaults. Controls assigned before the failing line keep their values until Default
        /// overwrites them. IdleTime 300 s shows as 5.00.
        /// </summary>
        private void UpdateDialog(Settings settings)
        {
            try
            {
                this.numTimer.Value = settings.TimerTime;
                this.numIdleTime.Value = (decimal)(settings.IdleTime / (double)60);
                this.numBackUpTime.Value = (decimal)(settings.BackUpTime / (double)60);
                this.chkLockOnIdle.Checked = settings.LockWorkStationOnIdle;
                this.chkStartWithWindows.Checked = settings.StartWithWindows;
            }
            catch
            {
                Trace.TraceWarning("Setting the default values");
                Default();
            }
        }

        /// <summary>
        /// Called only from OK. It also applies the startup choice immediately, passing this
        /// executable's path.
        /// </summary>
        private void UpdateSettings()
        {
            // numTimer has no decimal places, so the cast keeps its whole value of 1 to 120
            // seconds.
            _Settings.TimerTime = (int)this.numTimer.Value;
            // Minutes back to seconds, rounded: 2.5 gives 150, and 1.33 or 1.3333 (80 s shown as
            // it was loaded) gives 80.
            _Settings.IdleTime = (int)Math.Round(this.numIdleTime.Value * 60);
            _Settings.BackUpTime = (int)Math.Round(this.numBackUpTime.Value * 60);
            _Settings.LockWorkStationOnIdle = this.chkLockOnIdle.Checked;
            _Settings.StartWithWindows = this.chkStartWithWindows.Checked;
            Settings.RunApplicationWhenWindowsStart(chkStartWithWindows.Checked, Application.ExecutablePath);
        }

        /// <summary>
        /// Only refills the controls from a fresh Settings; _Settings changes only if OK follows.
        /// </summary>
        private void Default()
        {
            UpdateDialog(new Settings());
        }

        #endregion
    }
}
