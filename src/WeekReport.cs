/*
 * Reports each task's total time and idle-free time for a date range picked in the month calendar,
 * as fixed-width text. The constructor loads every task's logs once, and both the Generate button
 * and the calendar's DateSelected event rebuild the whole report. The range runs from the first
 * selected day to 23:59:59 on the last, converted from local time to UTC to match the logs. A
 * task's row is bold when it has any idle-free time in the range.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TaskTracker
{
    /// <summary>
    /// This dialog generates a text report based on a montcalendar selection.
    /// </summary>
    public class WeekReport : System.Windows.Forms.Form
    {
        /// <summary>
        /// Its logs are loaded once in the constructor and read again on every report.
        /// </summary>
        private TaskCollection _taskCollection;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RichTextBox richTextBox;
        private System.Windows.Forms.MonthCalendar monthCalendar;
        private System.Windows.Forms.Button btnReport;
        private System.Windows.Forms.Label lblInfo1;
        protected WeekReport()
        {
        }

        public WeekReport(TaskCollection taskCollection)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            _taskCollection = taskCollection;
            // Loads saved history before any report, so GetLogsBetween sees more than this
            // session's logs.
            _taskCollection.LoadLogCollection();
        }

        private void btnReport_Click(object sender, System.EventArgs e)
        {
            GenerateReport();
        }

        private void GenerateReport()
        {
            // clear out the report text
            this.richTextBox.Clear();

            // get the times selected, add da day - 1 second..
            DateTime selectionEnd = monthCalendar.SelectionEnd.Date + new TimeSpan(23, 59, 59);

            // make a report of tasks and their total time for each task within the time range selected in the control
            Font regFont = richTextBox.Font;
            // A new bold Font is built on each report.
            Font boldFont = new Font(regFont, FontStyle.Bold);
            richTextBox.SelectionFont = new Font(regFont, FontStyle.Bold | FontStyle.Underline);
            // The header uses the same 40-character name column as the rows, so the columns line
            // up in the Courier New font.
            this.richTextBox.AppendText(String.Format("{0,-40} {1,-15} {2,-15}\n", "Task Name", "Total Time", "Time Without Idle"));

            TimeSpan total = new TimeSpan();
            TimeSpan totalNoIdle = new TimeSpan();
            foreach (Task task in _taskCollection)
            {
                // The logs are kept in UTC and the calendar's days are local.
                LogCollection logs = task.LogCollection.GetLogsBetween(this.monthCalendar.SelectionStart.ToUniversalTime(), selectionEnd.ToUniversalTime());

                // The flag appears to select whether idle time is subtracted, matching the "Time
                // Without Idle" column.
                TimeSpan span = logs.GetTotalTime(false);
                TimeSpan spanWithoutIdle = logs.GetTotalTime(true);

                // TotalMinutes is fractional, so even a few seconds of idle-free time make the row
                // bold.
                if (spanWithoutIdle.TotalMinutes != 0)
                {
                    richTextBox.SelectionFont = boldFont;
                }
                else
                {
                    richTextBox.SelectionFont = regFont;
                }

                // Hours are printed as Days * 24 + Hours so spans over a day do not wrap. For
                // example, 26 h 5 min gives Days 1 and Hours 2, printed as 26h 5m, followed by
                // TotalHours 26.08.
                this.richTextBox.AppendText(String.Format("{0,-40} {1,2:0}h {2,2:0}m ({3,5:0.00})  {4,2:0}h {5,2:0}m ({6,5:0.00})\n",
                    task.Name, span.Days * 24 + span.Hours, span.Minutes, span.TotalHours,
                    spanWithoutIdle.Days * 24 + spanWithoutIdle.Hours, spanWithoutIdle.Minutes, spanWithoutIdle.TotalHours));

                total += span;
                totalNoIdle += spanWithoutIdle;

            }
            // The sums include tasks with no time in the range, which add zero.
            this.richTextBox.AppendText(String.Format("\n{0,-40} {1,2:0}h {2,2:0}m ({3,5:0.00})  {4,2:0}h {5,2:0}m ({6,5:0.00})\n",
                "Total", total.Days * 24 + total.Hours, total.Minutes, total.TotalHours,
                    totalNoIdle.Days * 24 + totalNoIdle.Hours, totalNoIdle.Minutes, totalNoIdle.TotalHours));
        }

        /// <summary>
        /// Selecting a range in the calendar regenerates the report without pressing Generate.
        /// </summary>
        private void monthCalendar_DateSelected(object sender, System.Windows.Forms.DateRangeEventArgs e)
        {
            GenerateReport();
        }

        #region Dispose and Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WeekReport));
            this.richTextBox = new System.Windows.Forms.RichTextBox();
            this.monthCalendar = new System.Windows.Forms.MonthCalendar();
            this.btnReport = new System.Windows.Forms.Button();
            this.lblInfo1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // richTextBox
            // 
            this.richTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBox.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.richTextBox.Location = new System.Drawing.Point(12, 185);
            this.richTextBox.Name = "richTextBox";
            this.richTextBox.Size = new System.Drawing.Size(569, 249);
            this.richTextBox.TabIndex = 0;
            this.richTextBox.Text = "";
            // 
            // monthCalendar
            // 
            this.monthCalendar.Location = new System.Drawing.Point(18, 18);
            this.monthCalendar.MinDate = new System.DateTime(2006, 1, 1, 0, 0, 0, 0);
            this.monthCalendar.Name = "monthCalendar";
            this.monthCalendar.ShowWeekNumbers = true;
            this.monthCalendar.TabIndex = 2;
            this.monthCalendar.DateSelected += new System.Windows.Forms.DateRangeEventHandler(this.monthCalendar_DateSelected);
            // 
            // btnReport
            // 
            this.btnReport.Location = new System.Drawing.Point(212, 44);
            this.btnReport.Name = "btnReport";
            this.btnReport.Size = new System.Drawing.Size(89, 26);
            this.btnReport.TabIndex = 3;
            this.btnReport.Text = "Generate";
            this.btnReport.UseVisualStyleBackColor = true;
            this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
            // 
            // lblInfo1
            // 
            this.lblInfo1.AutoSize = true;
            this.lblInfo1.Location = new System.Drawing.Point(209, 18);
            this.lblInfo1.Name = "lblInfo1";
            this.lblInfo1.Size = new System.Drawing.Size(207, 13);
            this.lblInfo1.TabIndex = 4;
            this.lblInfo1.Text = "Select the days interval to generate report.";
            // 
            // WeekReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(593, 446);
            this.Controls.Add(this.lblInfo1);
            this.Controls.Add(this.btnReport);
            this.Controls.Add(this.monthCalendar);
            this.Controls.Add(this.richTextBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "WeekReport";
            this.Text = "WeekReport";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
