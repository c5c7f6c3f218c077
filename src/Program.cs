using System;
using System.Windows.Forms;

namespace dravalio.schoolmaster.hf_save_yeartable
{
    static class Program
    {
        /// <summary>
        /// With a grade (hf_save_yeartable.exe 3) the yearly timetable is built and opened at once, as the
        /// larger program does; without one the window opens.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (args.Length > 0)
            {
                new Form1(args[0]);
            }
            else
            {
                Application.Run(new Form1());
            }
        }
    }
}
