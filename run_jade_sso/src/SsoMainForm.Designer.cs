using System.Drawing;
using System.Windows.Forms;

namespace run_jade_sso
{
    partial class SsoMainForm
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            logonButton = new Button();
            returnValue = new Label();
            authenticatedName = new Label();
            logoffButton = new Button();
            lastError = new Label();
            lastErrorDetail = new Label();
            validateUser = new Button();
            displayNameValue = new Label();
            samNameValue = new Label();
            SuspendLayout();
            // 
            // logonButton
            // 
            logonButton.Location = new Point(46, 29);
            logonButton.Name = "logonButton";
            logonButton.Size = new Size(94, 32);
            logonButton.TabIndex = 0;
            logonButton.Text = "Logon";
            logonButton.UseVisualStyleBackColor = true;
            logonButton.Click += logonButton_Click;
            // 
            // returnValue
            // 
            returnValue.AutoSize = true;
            returnValue.Location = new Point(50, 104);
            returnValue.Name = "returnValue";
            returnValue.Size = new Size(0, 20);
            returnValue.TabIndex = 1;
            // 
            // authenticatedName
            // 
            authenticatedName.AutoSize = true;
            authenticatedName.Location = new Point(50, 160);
            authenticatedName.Name = "authenticatedName";
            authenticatedName.Size = new Size(0, 20);
            authenticatedName.TabIndex = 2;
            // 
            // logoffButton
            // 
            logoffButton.Location = new Point(211, 29);
            logoffButton.Name = "logoffButton";
            logoffButton.Size = new Size(94, 32);
            logoffButton.TabIndex = 3;
            logoffButton.Text = "Logoff";
            logoffButton.UseVisualStyleBackColor = true;
            logoffButton.Click += logoffButton_Click;
            // 
            // lastError
            // 
            lastError.AutoSize = true;
            lastError.Location = new Point(50, 328);
            lastError.Name = "lastError";
            lastError.Size = new Size(0, 20);
            lastError.TabIndex = 5;
            // 
            // lastErrorDetail
            // 
            lastErrorDetail.AutoSize = true;
            lastErrorDetail.Location = new Point(50, 384);
            lastErrorDetail.Name = "lastErrorDetail";
            lastErrorDetail.Size = new Size(0, 20);
            lastErrorDetail.TabIndex = 6;
            // 
            // validateUser
            // 
            validateUser.Location = new Point(377, 29);
            validateUser.Margin = new Padding(3, 4, 3, 4);
            validateUser.Name = "validateUser";
            validateUser.Size = new Size(134, 32);
            validateUser.TabIndex = 8;
            validateUser.Text = "Validate User";
            validateUser.UseVisualStyleBackColor = true;
            validateUser.Click += validateUser_Click;
            // 
            // displayNameValue
            // 
            displayNameValue.AutoSize = true;
            displayNameValue.Location = new Point(50, 216);
            displayNameValue.Name = "displayNameValue";
            displayNameValue.Size = new Size(0, 20);
            displayNameValue.TabIndex = 9;
            // 
            // samNameValue
            // 
            samNameValue.AutoSize = true;
            samNameValue.Location = new Point(50, 272);
            samNameValue.Name = "samNameValue";
            samNameValue.Size = new Size(0, 20);
            samNameValue.TabIndex = 10;
            // 
            // SsoMainForm
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 451);
            Controls.Add(samNameValue);
            Controls.Add(displayNameValue);
            Controls.Add(validateUser);
            Controls.Add(lastErrorDetail);
            Controls.Add(lastError);
            Controls.Add(logoffButton);
            Controls.Add(authenticatedName);
            Controls.Add(returnValue);
            Controls.Add(logonButton);
            Name = "SsoMainForm";
            Text = "Run SelroVel.Identity.Client.Desktop library";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Button logonButton;
        private Label returnValue;
        private Label authenticatedName;
        private Button logoffButton;
        private Label lastError;
        private Label lastErrorDetail;
        private Button validateUser;
        private Label displayNameValue;
        private Label samNameValue;
    }
}
