using System.Linq;
using System.Windows.Forms;
using run_jade_sso;
using Xunit;

namespace Security.Tests
{
    public class FormTests
    {
        [Fact]
        public void LogonValidateLogoffThroughTheForm()
        {
            Session.SignIn(Session.User, "Adele-Pass-1");
            using (var form = new SsoMainForm())
            {
                form.Show();
                // Clicks the named button, then returns the Text of each named control, in the
                // same order as the names given.
                string[] Click(string button, params string[] labels)
                {
                    ((Button)form.Controls[button]).PerformClick();
                    return labels.Select(label => form.Controls[label].Text).ToArray();
                }
                Assert.Equal(new[] { "True", Session.User, "Adele Vance", "AVANCE", "Success " },
                    Click("logonButton", "returnValue", "authenticatedName", "displayNameValue", "samNameValue", "lastError"));
                Assert.Equal(new[] { "True", "" }, Click("validateUser", "returnValue", "lastError"));
                Assert.Equal(new[] { "True", "", "", "" },
                    Click("logoffButton", "returnValue", "authenticatedName", "displayNameValue", "samNameValue"));
                Assert.Equal(new[] { "False", "Validation failed", "No Token supplied" },
                    Click("validateUser", "returnValue", "lastError", "lastErrorDetail"));
            }
        }
    }
}
