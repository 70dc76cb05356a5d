/*
 * Runs the message loop under a TimeApplicationContext, with no main form.
 */
using System;
using System.Windows.Forms;

namespace TaskTracker
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new TimeApplicationContext());
		}
	}
}
