using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Calbelia.Pen.Utils;

namespace Calbelia.Pen.RuleManager
{
	public partial class CustomMessageBox : LioDialog
	{
		#region Subclasses Definition

		public enum MessageBoxType : uint
		{
			NLS_NOASSOCIATION = 1
		} // enum MessageBoxType

		#endregion

		#region Fields

		private Button m_okButton;
		private Label m_msgLabel;
		private LinkLabel m_cpllLink;
		private System.Windows.Forms.ImageList m_imageList;
        private System.Windows.Forms.LinkLabel m_msgboxIcon;
        private System.ComponentModel.IContainer components;
        
		#endregion

		#region Constructor & Destructor

		/// <summary>
		/// The culture is set before InitializeComponent so the form's localized resources load in
		/// the current UI language. Only NLS_NOASSOCIATION sets a caption and message; any other
		/// value keeps the designer texts.
		/// </summary>
		public CustomMessageBox(MessageBoxType iMsgBoxType) : base()
		{
			//
			// Initialize the form resources using the current culture.
			//
			LResManager.SetCurrentCulture();

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			//
			// Windows Form Designer considerations.
			//
			switch(iMsgBoxType)
			{
				case MessageBoxType.NLS_NOASSOCIATION:
					Text = LResManager.GetString(UIPackage.CalbeliaActions, "CalbeliaActions");
					m_msgLabel.Text = LResManager.GetString(UIPackage.RuleManager, "NoApplicationSpecified");
					break;

			} // switch(iMsgBoxType)
		}

		/// <summary>
		/// Only components created by the designer are disposed here; the base class disposes the
		/// rest.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
			    if (components != null) 
			    {
			       components.Dispose();
			    }
			}
			base.Dispose(disposing);
		}

		private void OnOkButtonClick(object sender, EventArgs e)
		{
			Close ();
		}

		/// <summary>
		/// The dialog closes before the external application starts, so it does not stay open
		/// behind it.
		/// </summary>
		private void OnControlPanelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			Close();
			Calbelia.Pen.Utils.AppHelper.LaunchApp("LAPCP.exe", "2");
		}
		
		/// <summary>
		/// Enter adds bold with OR and leave disposes that font and goes back to the inherited one;
		/// the pair relies on the link not already being bold when the mouse enters.
		/// </summary>
		private void OnControlPanelLinkMouseEnter(object sender, EventArgs e)
		{
			m_cpllLink.Font = new Font(m_cpllLink.Font, m_cpllLink.Font.Style | FontStyle.Bold);
		}

		private void OnControlPanelLinkMouseLeave(object sender, EventArgs e)
		{
			Font bold = m_cpllLink.Font;
			m_cpllLink.ResetFont();
			bold.Dispose();
		}
		/// <summary>
		/// Clearing Icon removes the form's own icon from the title bar.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
        {
            Icon = null;
        }

		#endregion

	}
}
