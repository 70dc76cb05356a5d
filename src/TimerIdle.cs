/*
 * Extends the Windows Forms timer to detect user inactivity. Each tick measures the time since the
 * last input via GetLastInputInfo and compares it with IdleTime in milliseconds. Crossing the
 * threshold raises IdleStart once, after optionally locking the workstation. The next tick with
 * recent input raises IdleStop once, and _IsIdle remembers the state between ticks.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace TaskTracker
{
	[ToolboxBitmap(typeof(System.Windows.Forms.Timer))]
	public class TimerIdle : Timer
	{
		private struct LASTINPUTINFO
		{
			public uint cbSize;
			public uint dwTime;
		}

		EventHandler _IdleStartHandler;
		EventHandler _IdleStopHandler;
		int _IdleTime;
		bool _IsIdle;
		bool _LockWorkStationOnIdle;

		[DllImport("User32.dll", EntryPoint = "LockWorkStation")]
		public static extern bool LockWorkStation();

		[DllImport("User32.dll", EntryPoint = "GetLastInputInfo")]
		private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

		[DllImport("Kernel32.dll", EntryPoint = "GetLastError")]
		private static extern uint GetLastError();

		public event EventHandler IdleStart{[MethodImpl(MethodImplOptions.Synchronized)]add{_IdleStartHandler += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]remove{_IdleStartHandler -= value;}}
		public event EventHandler IdleStop{[MethodImpl(MethodImplOptions.Synchronized)]add{_IdleStopHandler += value;}
			[MethodImpl(MethodImplOptions.Synchronized)]remove{_IdleStopHandler -= value;}}
		public int IdleTime{get{return _IdleTime;}set{_IdleTime = value;}}
		public bool IsIdle{get{return _IsIdle;}}
		public bool LockWorkStationOnIdle{get{return _LockWorkStationOnIdle;}set{_LockWorkStationOnIdle = value;}}

		protected virtual void OnStartIdle(EventArgs e)
		{
			if( _LockWorkStationOnIdle )
				TimerIdle.LockWorkStation();
		}

		protected virtual void OnStopIdle(EventArgs e)
		{
		}

		protected override void OnTick(EventArgs e)
		{
			// Both values are 32-bit tick counts, and unchecked subtraction as uint survives
			// wraparound, e.g. now 5 and last input 4294967290 give 11 ms.
			long idleMilliseconds = unchecked((uint)TimerIdle.GetTickCount() - (uint)TimerIdle.GetLastInputTime());
			// With IdleTime 0 every tick counts as idle, so IdleStart fires on the first tick and
			// IdleStop never fires.
			if( idleMilliseconds >= _IdleTime )
			{
				if( !_IsIdle )
				{
					// The lock runs before the flag is set and before subscribers are called.
					OnStartIdle(e);
					_IsIdle = true;
					if( _IdleStartHandler != null )
						_IdleStartHandler(this, new EventArgs());
				}
			}
			else
			{
				if( _IsIdle )
				{
					OnStopIdle(e);
					_IsIdle = false;
					if( _IdleStopHandler != null )
						_IdleStopHandler(this, new EventArgs());
				}
			}

			base.OnTick(e);
		}

		private static uint GetIdleTime()
		{
			LASTINPUTINFO lastInPut = new LASTINPUTINFO();
			lastInPut.cbSize = (uint)Marshal.SizeOf(lastInPut);
			GetLastInputInfo(ref lastInPut);

			return ((uint)Environment.TickCount - lastInPut.dwTime);
		}

		public static long GetTickCount()
		{
			return Environment.TickCount;
		}

		public static long GetLastInputTime()
		{
			LASTINPUTINFO lastInPut = new LASTINPUTINFO();
			// GetLastInputInfo requires cbSize to hold the structure's size, here 8 bytes, before
			// the call.
			lastInPut.cbSize = (uint)Marshal.SizeOf(lastInPut);
			// On failure the Win32 error code becomes the exception message, so the tick that
			// asked for it throws.
			if(!GetLastInputInfo(ref lastInPut))
			{
				throw new Exception(GetLastError().ToString());
			}

			return (lastInPut.dwTime);
		}
	}
}
