/*
 * Checks that the week report sums only the logs whose local start falls in the selected days, and
 * that generating it twice gives the same text both times. It pins the local zone through TZ, adds
 * three logs to one task and drives the report form's calendar and button, then restores the zone.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace TaskTracker.Tests
{
    public class ReportTests : ProgramFolder
    {
        [Fact]
        public void ReportCoversTheSelectedDaysHoweverOftenItIsGenerated()
        {
            // Clearing the cached zone data makes the next local-time conversion read the TZ value
            // just set; the finally block does the same after removing it.
            Environment.SetEnvironmentVariable("TZ", "America/New_York");
            TimeZoneInfo.ClearCachedData();
            try
            {
                TaskCollection tasks = new TaskCollection();
                Task task = NewTask(tasks, "Reported");
                // 22:00 in New York on the 7th, 8th and 9th
                for (int day = 8; day <= 10; day++)
                {
                    Log log = new Log();
                    log.Start = new DateTime(2026, 12, day, 3, 0, 0, DateTimeKind.Utc);
                    log.End = log.Start.AddHours(1);
                    log.Idle = TimeSpan.FromMinutes(15);
                    task.LogCollection.Add(log);
                }
                WeekReport report = new WeekReport(tasks);
                report.Show();
                // In December New York is five hours behind UTC, so 03:00 UTC on the 8th is 22:00
                // on the 7th, and the selection from the 7th to the 8th takes the first two logs
                // but not the one on the 9th.
                Get<MonthCalendar>(report, "monthCalendar").SetSelectionRange(new DateTime(2026, 12, 7), new DateTime(2026, 12, 8));
                RichTextBox text = Get<RichTextBox>(report, "richTextBox");

                Click(report, "btnReport");
                string first = text.Text;
                Click(report, "btnReport");

                Assert.Equal(first, text.Text);
                string[] lines = first.Split('\n');
                // Two one-hour logs give 2h (2.00 hours); taking the 15 idle minutes off each
                // gives 1h 30m (1.50).
                Assert.Equal(new[] { "Reported", "2h", "0m", "(", "2.00)", "1h", "30m", "(", "1.50)" },
                    lines[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                Assert.StartsWith("Total", lines[3]);
                Assert.EndsWith("2h  0m ( 2.00)   1h 30m ( 1.50)", lines[3]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", null);
                TimeZoneInfo.ClearCachedData();
            }
        }
    }
}
