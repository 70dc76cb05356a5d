/*
 * Runs the tray application without a main form. It starts tracing, loads settings and tasks,
 * creates the tray icon and starts two timers. The idle timer's start and stop events are
 * forwarded to the icon only while a task is current, and the backup timer periodically writes
 * tasks and logs. Icon menu choices open the report or settings dialog or end the message loop.
 * The exit handler stops both timers before the final save.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Resources;
using System.IO;

namespace TaskTracker
{
	public class TimeApplicationContext : ApplicationContext
	{
		const string TasksFileName = "Tasks.xml";
		const string SettingsFileName = "Settings.xml";

		IconTaskBar _Icon;
		TaskCollection _TaskCollection;
		TimerIdle _TimerIdle;
		System.Windows.Forms.Timer _TimerBackUp;
		Settings _Settings;

		public TimeApplicationContext()
		{
			ConfigTrace();

			Application.ApplicationExit += new EventHandler(OnApplicationExit);

			_Settings = Settings.Load(SettingsFileName);
			_TaskCollection = TaskCollection.Load(TasksFileName) ?? new TaskCollection();
			// An empty, missing or unreadable task file opens the task manager before the tray icon
			// exists.
			if( _TaskCollection.Count <= 0 ) 
			{
				MessageBox.Show("There is not task file in the application folder. In the next dialog you will can add tasks", "Attention",
					MessageBoxButtons.OK, MessageBoxIcon.Information);
				TasksManager taskManager = new TasksManager(_TaskCollection);
				taskManager.ShowDialog();
			}

			_Icon = new IconTaskBar(_TaskCollection);
			_Icon.EventHandler += new IconBarEventHandler(Icon_EventHandler);
			
			// Timer Idle
			_TimerIdle = new TimerIdle();
			// Settings hold seconds and the timers take milliseconds, e.g. a TimerTime of 5 polls
			// for idleness every 5000 ms.
			_TimerIdle.Interval = _Settings.TimerTime*1000;
			_TimerIdle.IdleTime = _Settings.IdleTime*1000;
			_TimerIdle.LockWorkStationOnIdle = _Settings.LockWorkStationOnIdle;
			_TimerIdle.IdleStart += new EventHandler(TimerIdle_IdleStart);
			_TimerIdle.IdleStop += new EventHandler(TimerIdle_IdleEnd);
			_TimerIdle.Start();

			// Timer es para Guardar los cambios de las tareas en el xml
			_TimerBackUp = new System.Windows.Forms.Timer();
			_TimerBackUp.Interval = _Settings.BackUpTime*1000;
			_TimerBackUp.Tick += new EventHandler(TimerBackUp_Tick);
			_TimerBackUp.Start();
		}

		private static void ConfigTrace()
		{
			string filename = Path.Combine(Application.StartupPath, "CoTaskTracker.log");
			// Each run starts a fresh log; if deleting the old file throws an IOException, output
			// goes to a new temporary file instead.
			if( File.Exists(filename) )
			{
				try
				{
					File.Delete(filename);
				}
				catch( IOException )
				{
					filename = Path.GetTempFileName();
				}
			}

			TraceListener listener = new TextWriterTraceListener(filename);
			Trace.Listeners.Add(listener);
			
			// Each trace line is written at once, so the log holds everything up to an abrupt end
			// of the process.
			Trace.AutoFlush = true;
			Trace.WriteLine(Application.ProductName + " " + Application.ProductVersion);
			Trace.WriteLine("CurrentCulture: " + Application.CurrentCulture);
			Trace.WriteLine("CurrentInputLanguage: " + Application.CurrentInputLanguage);
			Trace.WriteLine("ExecutablePath: " + Application.ExecutablePath);
			Trace.WriteLine("UserAppDataPath: " + Application.UserAppDataPath);
			Trace.WriteLine(string.Empty);
		}

		private void TimerIdle_IdleStart(object sender, EventArgs e)
		{
			Trace.TraceInformation("Idle On: {0}", DateTime.Now);

			if( _Icon.CurrentTask != null )
				_Icon.SetIdleOn();
		}

		private void TimerIdle_IdleEnd(object sender, EventArgs e)
		{
			Trace.TraceInformation("Idle Off: {0}", DateTime.Now);

			if( _Icon.CurrentTask != null )
				_Icon.SetIdleOff();
		}

		private void TimerBackUp_Tick(object sender, EventArgs e)
		{
			Trace.TraceInformation("Save all datas");
			Trace.TraceInformation(" Total Memory Used: {0:0.0} K.", GC.GetTotalMemory(false) / 1024.0);

			// Save the collection on the application folder
			_TaskCollection.Save(TasksFileName);
			// Save the the logs but don't erase them
			_TaskCollection.SaveLogCollection(true);

			// Each backup records the heap size before and after a forced collection.
			GC.Collect();

			Trace.TraceInformation(" Total Memory Used: {0:0.0} K.", GC.GetTotalMemory(true) / 1024.0);
		}

		private void OnApplicationExit(object sender, EventArgs e)
		{
			Trace.TraceInformation(">OnApplicationExit");

			// Stopping both timers first keeps a tick from saving again after the final save
			// below; tracing is closed last so the earlier steps can still write to the log.
			_TimerIdle.Stop();
			_TimerBackUp.Stop();
			// Save the collection on the application folder
			_TaskCollection.Save(TasksFileName);
			// Save the the logs erasing the old ones
			_TaskCollection.SaveLogCollection(false);
			Trace.Close();
		}

		private void Icon_EventHandler(object sender, IconBarEventArgs e)
		{
			// ExitThread ends the message loop, but the switch below still runs for the same
			// event.
			if( e.ExitClicked )
				this.ExitThread();

			switch( e.OpenItem )
			{
			case IconBarEventArgs.Open.ReportManager:
				// The backup timer is paused while the modal report is open and restarted when it
				// closes, so no autosave runs during it.
				_TimerBackUp.Stop();
				WeekReport reportManager = new WeekReport(_TaskCollection);
				reportManager.ShowDialog();
				_TimerBackUp.Start();
				break;
			case IconBarEventArgs.Open.Settings:
				SettingsDlg settingsDlg = new SettingsDlg(_Settings, SettingsFileName);
				// The dialog receives the shared _Settings object, and the timer values are
				// reapplied from it only when it returns OK.
				if( settingsDlg.ShowDialog() == DialogResult.OK )
				{
					_TimerIdle.Interval = _Settings.TimerTime*1000;
					_TimerIdle.IdleTime = _Settings.IdleTime*1000;
					_TimerIdle.LockWorkStationOnIdle = _Settings.LockWorkStationOnIdle;
					_TimerBackUp.Interval = _Settings.BackUpTime*1000;
				}
				break;
			case IconBarEventArgs.Open.TaskManager:
				// This choice is accepted but takes no action here.
				break;
			}
		}
	}
}
