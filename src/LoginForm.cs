/*
 * Dialog that collects YouTube credentials, prefills them on load from the youtube object, and
 * tries a login when OK is pressed. The caller must set youtube before showing the form, because
 * both Load and the OK handler use it. OK is the result only when Login returns true. Cancel comes
 * from the Cancel button, from Escape, or from an exception during login. A rejected login leaves
 * the dialog open for another try.
 */
using System;
using System.Windows.Forms;

namespace TubeCast
{
    public class LoginForm : Form
    {
        /// <summary>
        /// Supplies the stored username and password shown on load and performs the login; it must
        /// be assigned before the form loads.
        /// </summary>
        public YouTube youtube;

        #region Form Controls
        private System.ComponentModel.IContainer components = null;

        private Label lblYtUser;
        private Label lblYtPass;
        private Button btnOk;
        private Button btnCancel;
        public MaskedTextBox txtYtPass;
        public TextBox txtYtUser;
        #endregion

        public LoginForm()
        {
            InitializeComponent();
        }
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Disabled during the call so another click, or Enter through AcceptButton, cannot
            // start a second login. It is re-enabled only after a rejected login, because the
            // other paths close the form.
            btnOk.Enabled = false;
            try
            {
                bool loggedin = youtube.Login(txtYtUser.Text, txtYtPass.Text);
                if (!loggedin)
                {
                    MessageBox.Show("Invalid username or password.", "Cannot login", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    btnOk.Enabled = true;
                }
                else
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
            catch(Exception)
            {
                MessageBox.Show("There was an unknown error while trying to login.\nPlease try again later.", "Unknown error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                // An exception closes with Cancel, so the caller cannot take it for a successful
                // login.
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        private void LoginForm_Load(object sender, EventArgs e)
        {
            // Prefills from the youtube object, so a user with saved credentials can just press
            // Enter.
            txtYtUser.Text = youtube.username;
            txtYtPass.Text = youtube.password;
        }

        /// <summary>
        /// Clean up any resources being used.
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblYtUser = new System.Windows.Forms.Label();
            this.lblYtPass = new System.Windows.Forms.Label();
            this.txtYtPass = new System.Windows.Forms.MaskedTextBox();
            this.txtYtUser = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblYtUser
            // 
            this.lblYtUser.AutoSize = true;
            this.lblYtUser.Location = new System.Drawing.Point(12, 9);
            this.lblYtUser.Name = "lblYtUser";
            this.lblYtUser.Size = new System.Drawing.Size(105, 13);
            this.lblYtUser.TabIndex = 0;
            this.lblYtUser.Text = "YouTube Username:";
            // 
            // lblYtPass
            // 
            this.lblYtPass.AutoSize = true;
            this.lblYtPass.Location = new System.Drawing.Point(61, 38);
            this.lblYtPass.Name = "lblYtPass";
            this.lblYtPass.Size = new System.Drawing.Size(56, 13);
            this.lblYtPass.TabIndex = 0;
            this.lblYtPass.Text = "Password:";
            // 
            // txtYtPass
            // 
            this.txtYtPass.Location = new System.Drawing.Point(123, 35);
            this.txtYtPass.Name = "txtYtPass";
            this.txtYtPass.PasswordChar = '*';
            this.txtYtPass.Size = new System.Drawing.Size(158, 20);
            this.txtYtPass.TabIndex = 2;
            // 
            // txtYtUser
            // 
            this.txtYtUser.Location = new System.Drawing.Point(123, 9);
            this.txtYtUser.Name = "txtYtUser";
            this.txtYtUser.Size = new System.Drawing.Size(158, 20);
            this.txtYtUser.TabIndex = 1;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(70, 61);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(151, 61);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // LoginForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(296, 91);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtYtUser);
            this.Controls.Add(this.txtYtPass);
            this.Controls.Add(this.lblYtPass);
            this.Controls.Add(this.lblYtUser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "YouTube Account Information";
            this.Load += new System.EventHandler(this.LoginForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
