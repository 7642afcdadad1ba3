using System;
using System.Windows.Forms;

namespace WindowsFormsApp1
{
    static class Program
    {
        // the hotel's database on this machine's MariaDB, as Hotel.sql makes it
        public static string connectionString = "Server=127.0.0.1;Database=Hotel;User ID=hotel;Password=hotel";

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Timer is the main window. Run returns when it closes.
            Application.Run(new Timer());
        }
    }
}
