/*
 * Base class for the tests: each test runs with the current directory set to the program's startup
 * folder, and starts and ends with no task folders, task or settings files, logs or shortcuts
 * there. Contexts and bars made through Context and Bar are kept so Dispose can stop their timers
 * and hide their tray icons. The static helpers reach private fields and methods by reflection and
 * run the message loop. Parallel test runs are turned off for the assembly, since every test
 * shares that folder and the process-wide Application state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TaskTracker.Tests
{
    /// <summary>
    /// Each test works in the program's own folder (Application.StartupPath, where the program
    /// keeps its shortcuts), as the program does, and leaves it as it found it.
    /// </summary>
    public abstract class ProgramFolder : IDisposable
    {
        /// <summary>
        /// Bars to hide on Dispose: those made by Bar and, added there, those taken from contexts.
        /// </summary>
        readonly List<IconTaskBar> _Bars = new List<IconTaskBar>();
        readonly List<TimeApplicationContext> _Contexts = new List<TimeApplicationContext>();

        protected ProgramFolder()
        {
            // Relative paths such as Tasks.xml and Task_* then resolve into the startup folder.
            Environment.CurrentDirectory = Application.StartupPath;
            // Cleaning first as well keeps files left by an earlier run from affecting this test.
            Clean();
        }

        public void Dispose()
        {
            // Copied into a list first, because closing a form removes it from
            // Application.OpenForms during the loop.
            foreach (Form form in new List<Form>(Application.OpenForms.Cast<Form>()))
            {
                form.Close();
            }
            foreach (TimeApplicationContext context in _Contexts)
            {
                // Stopped so neither timer ticks into a later test.
                Get<TimerIdle>(context, "_TimerIdle").Stop();
                Get<System.Windows.Forms.Timer>(context, "_TimerBackUp").Stop();
                _Bars.Add(Get<IconTaskBar>(context, "_Icon"));
            }
            foreach (IconTaskBar bar in _Bars)
            {
                // Hidden so no tray icon is left behind after the test.
                Get<NotifyIcon>(bar, "_NotifyIcon").Visible = false;
            }
            // The trace log that each program start opens
            Trace.Close();
            // Closing the listeners first releases the log file so Clean can delete it; clearing
            // them leaves the next start an empty list.
            Trace.Listeners.Clear();
            Clean();
        }

        static void Clean()
        {
            foreach (string folder in Directory.GetDirectories(".", "Task_*"))
            {
                // Recursive, so each task folder goes with everything in it.
                Directory.Delete(folder, true);
            }
            // File.Delete does nothing when the file is absent, so cleaning a clean folder
            // succeeds.
            File.Delete("Tasks.xml");
            File.Delete("Settings.xml");
            // The trace log and the start-at-log-in shortcut
            foreach (string file in Directory.GetFiles(".", "*.log").Concat(Directory.GetFiles(".", "*.lnk")))
            {
                File.Delete(file);
            }
        }

        protected TimeApplicationContext Context()
        {
            TimeApplicationContext context = new TimeApplicationContext();
            _Contexts.Add(context);
            return context;
        }

        protected IconTaskBar Bar(TaskCollection tasks)
        {
            IconTaskBar bar = new IconTaskBar(tasks);
            _Bars.Add(bar);
            return bar;
        }

        protected static Task NewTask(TaskCollection tasks, string name)
        {
            Task task = new Task(name, string.Empty);
            tasks.Add(task);
            // Adds to the collection before making the folder, the same order as the manager's Add
            // button.
            task.CreateTaskFolder();
            return task;
        }

        protected static ToolStripMenuItem Item(IconTaskBar bar, string name)
        {
            // Items are looked up by Name, so a task's item is found by its Id and fixed items by
            // names such as IconTaskBar.ItemHold or Exit.
            return (ToolStripMenuItem)Get<ContextMenuStrip>(bar, "_TaskListMenu").Items[name];
        }

        protected static T Get<T>(object target, string field)
        {
            // Searches the runtime type's non-public instance fields, which covers the private
            // fields these tests read.
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        protected static object Call(object target, string method, params object[] args)
        {
            // Inherited protected methods such as the menu's OnDragDrop are found too; the args go
            // through as one array, in order.
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        protected static void Click(Form form, string button)
        {
            Get<Button>(form, button).PerformClick();
        }

        /// <summary>
        /// Does action on the dialog of type T once the modal loop that the next step starts shows it.
        /// </summary>
        protected static void OnDialog<T>(Action<T> action) where T : Form
        {
            // A Forms timer ticks on the UI thread only while a message loop runs, so the action
            // runs inside the modal loop the next step opens; it polls every 50 ms and stops once
            // it has acted.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms)
                {
                    // Visible passes over forms that exist but are not yet shown.
                    if (form is T && form.Visible)
                    {
                        timer.Stop();
                        action((T)form);
                        return;
                    }
                }
            };
            timer.Start();
        }

        protected static void Pump(int milliseconds)
        {
            // Handles pending messages, timer ticks among them, for about the given time with 10
            // ms sleeps between passes, so 1500 gives roughly 150 passes.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
