/*
 * Runs the main form's message loop on an STA thread.
 */
using System;
using System.Windows.Forms;

namespace serpent
{
	static class Program
	{
		// Точка входа программы
		[STAThread]
		static void Main()
		{
			Application.Run(new Form1());
		}
	}
}
