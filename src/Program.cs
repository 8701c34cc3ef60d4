using System;
using System.Windows.Forms;

namespace WiMax
{
    static class Program
    {
        //
        // The main entry point for the application.
        //
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
