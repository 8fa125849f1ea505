/*
 * Runs the main form only when no other instance for the same user name holds the mutex; otherwise
 * it brings the windows of processes named LyncStatusManagerController to the front and exits.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Common;

namespace LyncStatusManagerController
{
	internal static class Program
	{
		private static Mutex mutex = new Mutex(true, "8x8LyncStatusManagerController" + Environment.UserName);

		[STAThread]
		private static void Main()
		{
			// A zero timeout makes this check non-blocking, so a second launch fails at once
			// instead of waiting for the first to close.
			if (mutex.WaitOne(TimeSpan.Zero, true))
			{
				try
				{
					Application.EnableVisualStyles();
					Application.SetCompatibleTextRenderingDefault(false);
					Application.Run(new MainForm());
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
				finally
				{
					mutex.ReleaseMutex();
				}
				return;
			}
			Process[] processesByName = Process.GetProcessesByName("LyncStatusManagerController");
			if (processesByName != null && processesByName.Length != 0)
			{
				foreach (Process process in processesByName)
				{
					WinAPI.ShowToFront(process.MainWindowHandle);
				}
			}
		}
	}
}
