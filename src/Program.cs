/*
 * Starts the application by running the main form's Windows Forms message loop.
 */
using System;
using System.Windows.Forms;

namespace RR3036.WinCE
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new RR3036MainFrm());
		}
	}
}
