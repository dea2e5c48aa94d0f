/*
 * Collects a station name and stream URL and, when Add is clicked or Enter is pressed, posts them
 * through RadioStationData.AddStation and closes. If either box is blank or holds only spaces, the
 * form shows a prompt, sends nothing and stays open. The constructor must run InitializeComponent
 * before any handler touches the text boxes.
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
    ///     Form used to add a station to the user's own radios
    /// </summary>
    public class AddRadio : Form
    {
        private Label nameLabel;
        private TextBox nameTextBox;
        private Label streamUrlLabel;
        private TextBox streamUrlTextBox;
        private Button addButton;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AddRadio"/> class.
        /// </summary>
        public AddRadio()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Send the station to the service
        /// </summary>
        /// <param name="sender">Denotes control instance</param>
        /// <param name="e">Denotes eventargs instance</param>
        private void addButton_Click(object sender, EventArgs e)
        {
            // Trim is used only for this check. The untrimmed text is what gets sent, so a name
            // typed as "  Jazz " arrives with its spaces.
            if (this.nameTextBox.Text.Trim() == string.Empty || this.streamUrlTextBox.Text.Trim() == string.Empty)
            {
                MessageBox.Show("Please enter the station's name and stream URL.", "Norvavel");
                return;
            }

            // AddStation returns nothing and its post turns any service failure into a console
            // line, so the form closes whether or not the station was stored.
            new RadioStationData().AddStation(this.nameTextBox.Text, this.streamUrlTextBox.Text);
            this.Close();
        }

        /// <summary>
        /// Initialize form controls
        /// </summary>
        private void InitializeComponent()
        {
            this.nameLabel = new Label();
            this.nameTextBox = new TextBox();
            this.streamUrlLabel = new Label();
            this.streamUrlTextBox = new TextBox();
            this.addButton = new Button();
            this.SuspendLayout();

            // nameLabel
            this.nameLabel.Location = new Point(12, 15);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new Size(70, 13);
            this.nameLabel.Text = "Name";

            // nameTextBox
            this.nameTextBox.Location = new Point(88, 12);
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Size = new Size(250, 20);
            this.nameTextBox.TabIndex = 0;

            // streamUrlLabel
            this.streamUrlLabel.Location = new Point(12, 41);
            this.streamUrlLabel.Name = "streamUrlLabel";
            this.streamUrlLabel.Size = new Size(70, 13);
            this.streamUrlLabel.Text = "Stream URL";

            // streamUrlTextBox
            this.streamUrlTextBox.Location = new Point(88, 38);
            this.streamUrlTextBox.Name = "streamUrlTextBox";
            this.streamUrlTextBox.Size = new Size(250, 20);
            this.streamUrlTextBox.TabIndex = 1;

            // addButton
            this.addButton.Location = new Point(263, 64);
            this.addButton.Name = "addButton";
            this.addButton.Size = new Size(75, 23);
            this.addButton.TabIndex = 2;
            this.addButton.Text = "Add";
            this.addButton.Click += this.addButton_Click;

            // AddRadio
            this.AcceptButton = this.addButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(350, 99);
            this.Controls.Add(this.nameLabel);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.streamUrlLabel);
            this.Controls.Add(this.streamUrlTextBox);
            this.Controls.Add(this.addButton);
            this.Name = "AddRadio";
            this.Text = "Add Radios";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
