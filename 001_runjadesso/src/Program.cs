using System;
using System.Windows.Forms;

namespace run_jade_sso
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        /// 
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new SsoMainForm());
        }

        /// <summary>
        /// Read once, before first use, from the user's variables; null when unset, which makes
        /// Logon do nothing.
        /// </summary>
        public static String ClientId = Environment.GetEnvironmentVariable("ClientId", EnvironmentVariableTarget.User);
        public static String Tenant = Environment.GetEnvironmentVariable("Tenant", EnvironmentVariableTarget.User);
        public static String Token = null;
        public static String UserName = null;
    }
}
