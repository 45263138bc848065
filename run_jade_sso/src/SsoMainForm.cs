/*
 * Drives an external sign-on library from three buttons, each click building a fresh authenticator
 * or validator from the client id and tenant held in Program. Every handler clears the result and
 * error labels, makes one library call, then shows its boolean result and the library's last
 * error. Logon stores the returned user name and token in Program's static fields, Logoff clears
 * them, and Validate User reads them, so validation depends on an earlier Logon in the same run.
 */
using System;
using System.Windows.Forms;
using SelroVel.Identity.Client.Desktop;

namespace run_jade_sso
{
    public partial class SsoMainForm : Form
    {
        public SsoMainForm()
        {
            InitializeComponent();

        }

        private void logonButton_Click(object sender, EventArgs e)
        {
            JadeSsoAuthenticator jadeSsoAuthenticator = new JadeSsoAuthenticator(Program.ClientId, Program.Tenant);
            // The null test on the new object always passes, so the real gate is the two settings:
            // if either is null the click changes nothing.
            if(null != jadeSsoAuthenticator && null != Program.ClientId && null != Program.Tenant)
            {
                lastError.Text = null;
                lastErrorDetail.Text = null;
                returnValue.Text = null;

                bool logonResult = jadeSsoAuthenticator.Logon(out String authenticatedUserName, out String authenticationResultToken);
                returnValue.Text = logonResult.ToString();
                authenticatedName.Text = authenticatedUserName;
                // Kept in Program so validateUser_Click can send this token later.
                Program.Token = authenticationResultToken;
                Program.UserName = authenticatedUserName;

                jadeSsoAuthenticator.GetLastError(out String errorMessage, out String errorDetail);
                lastError.Text = errorMessage;
                lastErrorDetail.Text = errorDetail;

                // When this returns false the two name labels keep whatever an earlier Logon put
                // there.
                if (jadeSsoAuthenticator.GetMoreNames(out String displayName, out String samName))
                {
                    displayNameValue.Text = displayName;
                    samNameValue.Text = samName;
                }
            }
        }

        private void logoffButton_Click(object sender, EventArgs e)
        {
            JadeSsoAuthenticator jadeSsoAuthenticator = new JadeSsoAuthenticator(Program.ClientId, Program.Tenant);
            if (null != jadeSsoAuthenticator)
            {
                lastError.Text = null;
                lastErrorDetail.Text = null;

                returnValue.Text = null;

                bool logoffResult = jadeSsoAuthenticator.Logoff();
                returnValue.Text = logoffResult.ToString();

                // Cleared whatever Logoff returned, so the form and Program hold no user
                // afterwards.
                authenticatedName.Text = null;
                displayNameValue.Text = null;
                samNameValue.Text = null;
                Program.Token = null;
                Program.UserName = null;

                jadeSsoAuthenticator.GetLastError(out String errorMessage, out String errorDetail);
                lastError.Text = errorMessage;
                lastErrorDetail.Text = errorDetail;
            }
        }

        private void validateUser_Click(object sender, EventArgs e)
        {
            JadeSsoValidator jadeSsoValidator = new JadeSsoValidator(Program.ClientId, Program.Tenant);
            if (null != jadeSsoValidator)
            {
                lastError.Text = null;
                lastErrorDetail.Text = null;

                returnValue.Text = null;

                // Before any Logon, or after Logoff, both arguments are null.
                bool validateResult = jadeSsoValidator.ValidateUser(Program.UserName, Program.Token);
                returnValue.Text = validateResult.ToString();

                jadeSsoValidator.GetLastError(out String errorMessage, out String errorDetail);
                lastError.Text = errorMessage;
                lastErrorDetail.Text = errorDetail;
            }
        }
    }
}
