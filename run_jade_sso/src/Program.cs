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
        /// Read once, before first use, from the user's variables, else from the process's variables
        /// of the same name (Mono off Windows has no user variables); null when both are unset, which
        /// makes Logon do nothing.
        /// </summary>
        public static String ClientId = Environment.GetEnvironmentVariable("ClientId", EnvironmentVariableTarget.User) ?? Environment.GetEnvironmentVariable("ClientId");
        public static String Tenant = Environment.GetEnvironmentVariable("Tenant", EnvironmentVariableTarget.User) ?? Environment.GetEnvironmentVariable("Tenant");
        public static String Token = null;
        public static String UserName = null;
    }
}
