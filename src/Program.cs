/*
 * Joins the command-line arguments with spaces for UpdaterForm to pass on to the client, then runs
 * the form.
 */
using System;
using System.Windows.Forms;

namespace obdeTor
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            UpdaterForm.Arguments = string.Join(" ", args);
            Application.EnableVisualStyles();
            Application.Run(new UpdaterForm());
        }
    }
}
