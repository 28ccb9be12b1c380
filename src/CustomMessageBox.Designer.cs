namespace Calbelia.Pen.RuleManager
{
	partial class CustomMessageBox
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.m_msgboxIcon = new System.Windows.Forms.LinkLabel();
			this.m_msgLabel = new System.Windows.Forms.Label();
			this.m_cpllLink = new System.Windows.Forms.LinkLabel();
			this.m_okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// m_imageList
			//
			this.m_imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.m_imageList.ImageSize = new System.Drawing.Size(32, 32);
			this.m_imageList.Images.Add(System.Drawing.SystemIcons.Information);
			//
			// m_msgboxIcon
			//
			this.m_msgboxIcon.ImageIndex = 0;
			this.m_msgboxIcon.ImageList = this.m_imageList;
			this.m_msgboxIcon.Location = new System.Drawing.Point(12, 12);
			this.m_msgboxIcon.Name = "m_msgboxIcon";
			this.m_msgboxIcon.Size = new System.Drawing.Size(32, 32);
			this.m_msgboxIcon.TabIndex = 0;
			//
			// m_msgLabel
			//
			this.m_msgLabel.Location = new System.Drawing.Point(56, 12);
			this.m_msgLabel.Name = "m_msgLabel";
			this.m_msgLabel.Size = new System.Drawing.Size(296, 48);
			this.m_msgLabel.TabIndex = 1;
			this.m_msgLabel.Text = "Message";
			//
			// m_cpllLink
			//
			this.m_cpllLink.AutoSize = true;
			this.m_cpllLink.Location = new System.Drawing.Point(56, 68);
			this.m_cpllLink.Name = "m_cpllLink";
			this.m_cpllLink.TabIndex = 2;
			this.m_cpllLink.TabStop = true;
			this.m_cpllLink.Text = "Open the control panel";
			this.m_cpllLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnControlPanelLinkClicked);
			this.m_cpllLink.MouseEnter += new System.EventHandler(this.OnControlPanelLinkMouseEnter);
			this.m_cpllLink.MouseLeave += new System.EventHandler(this.OnControlPanelLinkMouseLeave);
			//
			// m_okButton
			//
			this.m_okButton.Location = new System.Drawing.Point(277, 96);
			this.m_okButton.Name = "m_okButton";
			this.m_okButton.Size = new System.Drawing.Size(75, 23);
			this.m_okButton.TabIndex = 3;
			this.m_okButton.Text = "OK";
			this.m_okButton.Click += new System.EventHandler(this.OnOkButtonClick);
			//
			// CustomMessageBox
			//
			this.AcceptButton = this.m_okButton;
			this.ClientSize = new System.Drawing.Size(364, 131);
			this.Controls.Add(this.m_msgboxIcon);
			this.Controls.Add(this.m_msgLabel);
			this.Controls.Add(this.m_cpllLink);
			this.Controls.Add(this.m_okButton);
			this.Name = "CustomMessageBox";
			this.Text = "CustomMessageBox";
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
