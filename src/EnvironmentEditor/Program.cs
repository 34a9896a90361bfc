/*
 * Entry point that runs the environment variables form as the main window, on a single-threaded
 * apartment thread, until it closes.
 */
using System;
using System.Windows.Forms;

namespace EnvironmentEditor
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new EnvironmentVariablesForm());
        }
    }
}
