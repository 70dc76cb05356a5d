/*
 * Drives IconTaskBar's tray menu and the application context through their private members, as
 * clicks and drops would: holding the menu open, dropping files on a task item, and exiting. Each
 * test builds its bar or context through ProgramFolder, which hides the icons and removes the
 * files afterwards.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TaskTracker.Tests
{
    public class MenuTests : ProgramFolder
    {
        [Fact]
        public void HoldKeepsTheMenuOpenUntilItsWindowCloses()
        {
            TaskCollection tasks = new TaskCollection();
            NewTask(tasks, "Any");
            IconTaskBar bar = Bar(tasks);
            ContextMenuStrip menu = Get<ContextMenuStrip>(bar, "_TaskListMenu");
            // One args object is reused, so the second call must set Cancel back to false itself.
            ToolStripDropDownClosingEventArgs closing = new ToolStripDropDownClosingEventArgs(ToolStripDropDownCloseReason.AppClicked);

            Item(bar, IconTaskBar.ItemHold).PerformClick();
            // Single fails the test unless exactly one HoldForm is open after Hold is clicked.
            HoldForm hold = Application.OpenForms.OfType<HoldForm>().Single();
            Call(bar, "TaskListMenu_Closing", menu, closing);
            Assert.True(closing.Cancel);

            // Once the HoldForm closes the menu may close again, and Hold is available again.
            hold.Close();
            Call(bar, "TaskListMenu_Closing", menu, closing);
            Assert.False(closing.Cancel);
            Assert.True(Item(bar, IconTaskBar.ItemHold).Available);
        }

        [Fact]
        public void DroppedFilesAreLinkedOrCopiedIntoTheTaskFolder()
        {
            TaskCollection tasks = new TaskCollection();
            Task task = NewTask(tasks, "Files");
            string dropped = Path.Combine(Path.GetTempPath(), "Dropped.txt");
            File.WriteAllText(dropped, "Content");
            IconTaskBar bar = Bar(tasks);
            ToolStripMenuItem item = Item(bar, task.Id);
            DataObject data = new DataObject(DataFormats.FileDrop, new string[] { dropped });
            // Dropped on the task item of the open menu
            ContextMenuStrip menu = Get<ContextMenuStrip>(bar, "_TaskListMenu");
            // Shown so the item's bounds map to a real screen point, used as the drop position.
            menu.Show(0, 0);
            Point at = menu.PointToScreen(new Point(item.Bounds.X + 2, item.Bounds.Y + 2));

            // CTRL+SHIFT
            Call(menu, "OnDragDrop", new DragEventArgs(data, 8 + 4, at.X, at.Y, DragDropEffects.All, DragDropEffects.Link));
            Assert.Equal("Content", File.ReadAllText(dropped));
            Assert.Contains("TargetPath=" + dropped, File.ReadAllLines(Path.Combine(task.TaskFolder, "Dropped.lnk")));
            Assert.Contains("Dropped", item.DropDownItems.Cast<ToolStripItem>().Select(link => link.Text));

            // With no keys held the file is copied into the task folder under its own name.
            Call(menu, "OnDragDrop", new DragEventArgs(data, 0, at.X, at.Y, DragDropEffects.All, DragDropEffects.Copy));
            Assert.Equal("Content", File.ReadAllText(Path.Combine(task.TaskFolder, "Dropped.txt")));
            // Dropped again once changed
            File.WriteAllText(dropped, "Changed");
            // A copy under the same name overwrites the earlier one.
            Call(menu, "OnDragDrop", new DragEventArgs(data, 0, at.X, at.Y, DragDropEffects.All, DragDropEffects.Copy));
            Assert.Equal("Changed", File.ReadAllText(Path.Combine(task.TaskFolder, "Dropped.txt")));
            menu.Close();
            File.Delete(dropped);
        }

        [Fact]
        public void ExitStopsTheRunningTaskHidesTheIconAndTheExitSavesAll()
        {
            File.WriteAllText("Tasks.xml", "<Tasks><Task id=\"a\" name=\"Last\" /></Tasks>");
            TimeApplicationContext context = Context();
            IconTaskBar bar = Get<IconTaskBar>(context, "_Icon");
            // Clicking the item named by the task's Id, here a, starts that task.
            Item(bar, "a").PerformClick();
            File.Delete("Tasks.xml");
            // Queued before Exit, because stopping the running task shows IntroNotes modally, and
            // this timer ticks inside that dialog's loop to enter Bye and press button1.
            OnDialog<IntroNotes>(notes =>
            {
                notes.Notes = "Bye";
                Click(notes, "button1");
            });

            Item(bar, "Exit").PerformClick();
            Assert.False(Get<NotifyIcon>(bar, "_NotifyIcon").Visible);
            // Called directly, as the application's exit event would call it; it must write
            // Tasks.xml again, deleted above, and the log with the notes.
            Call(context, "OnApplicationExit", null, System.EventArgs.Empty);

            Assert.Contains("name=\"Last\"", File.ReadAllText("Tasks.xml"));
            Assert.Contains("Bye", File.ReadAllText(Path.Combine("Task_a", "Logs.xml")));
        }
    }
}
