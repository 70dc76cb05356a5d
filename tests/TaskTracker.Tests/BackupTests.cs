/*
 * Checks that the timed backup writes Tasks.xml and the task's log again: with BackUpTime set to 1
 * in Settings.xml when the context starts, pumping messages for 1.5 s must bring back the deleted
 * Tasks.xml and put the stopped log's notes in Logs.xml.
 */
using System.IO;
using Xunit;

namespace TaskTracker.Tests
{
    public class BackupTests : ProgramFolder
    {
        [Fact]
        public void BackupWritesTheTasksAndTheirLogs()
        {
            File.WriteAllText("Tasks.xml", "<Tasks><Task id=\"a\" name=\"Saved\" /></Tasks>");
            File.WriteAllText("Settings.xml", "<Settings><BackUpTime>1</BackUpTime></Settings>");
            TimeApplicationContext context = Context();
            Task task = Get<TaskCollection>(context, "_TaskCollection")["a"];
            task.SetOn();
            task.SetOff("Backed up", string.Empty);
            // Deleted so that the file can only exist afterwards if the backup wrote it.
            File.Delete("Tasks.xml");

            Pump(1500);

            Assert.Contains("name=\"Saved\"", File.ReadAllText("Tasks.xml"));
            Assert.Contains("Backed up", File.ReadAllText(Path.Combine("Task_a", "Logs.xml")));
        }
    }
}
