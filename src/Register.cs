/*
 * Collects a name and email, sends them with RadioStationData.Register and shows the service's
 * reply in a message box before closing. If either box is blank or holds only spaces, the form
 * shows a prompt, sends nothing and stays open. Both handlers depend on InitializeComponent having
 * run in the constructor.
 */
namespace RadioPlayer.Forms
{
    #region Using statements
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using DataAccess;

    #endregion

    /// <summary>
    ///     Form used to register the user with the service
    /// </summary>
    public class Register : Form
    {
        private Label nameLabel;
        private TextBox nameTextBox;
        private Label emailLabel;
        private TextBox emailTextBox;
        private Button registerButton;

        /// <summary>
        ///     Initializes a new instance of the <see cref="Register"/> class.
        /// </summary>
        public Register()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Send the user's details and show the service's answer
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void registerButton_Click(object sender, EventArgs e)
        {
            // Trim is used only for this check. The untrimmed name and email are what get posted.
            if (this.nameTextBox.Text.Trim() == string.Empty || this.emailTextBox.Text.Trim() == string.Empty)
            {
                MessageBox.Show("Please enter your name and email.", "Norvavel");
                return;
            }

            // MessageBox.Show blocks until the user dismisses it, so Close runs only after the
            // reply has been read. After a failed post the reply is null, and the form still
            // closes.
            MessageBox.Show(new RadioStationData().Register(this.nameTextBox.Text, this.emailTextBox.Text), "Norvavel");
            this.Close();
        }

        /// <summary>
        /// Initialize form controls
        /// </summary>
        private void InitializeComponent()
        {
            this.nameLabel = new Label();
            this.nameTextBox = new TextBox();
            this.emailLabel = new Label();
            this.emailTextBox = new TextBox();
            this.registerButton = new Button();
            this.SuspendLayout();

            // nameLabel
            this.nameLabel.Location = new Point(12, 15);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new Size(60, 13);
            this.nameLabel.Text = "Name";

            // nameTextBox
            this.nameTextBox.Location = new Point(78, 12);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new Size(200, 20);
            this.nameTextBox.TabIndex = 0;

            // emailLabel
            this.emailLabel.Location = new Point(12, 41);
            this.emailLabel.Name = "emailLabel";
            this.emailLabel.Size = new Size(60, 13);
            this.emailLabel.Text = "Email";

            // emailTextBox
            this.emailTextBox.Location = new Point(78, 38);
            this.emailTextBox.Name = "emailTextBox";
            this.emailTextBox.Size = new Size(200, 20);
            this.emailTextBox.TabIndex = 1;

            // registerButton
            this.registerButton.Location = new Point(203, 64);
            this.registerButton.Name = "registerButton";
            this.registerButton.Size = new Size(75, 23);
            this.registerButton.TabIndex = 2;
            this.registerButton.Text = "Register";
            this.registerButton.Click += this.registerButton_Click;

            // Register
            this.AcceptButton = this.registerButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(290, 99);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.emailLabel);
            this.Controls.Add(this.emailTextBox);
            this.Controls.Add(this.registerButton);
            this.Name = "Register";
            this.Text = "Register Norvavel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
