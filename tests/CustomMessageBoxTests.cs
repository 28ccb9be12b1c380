/*
 * Opens the no-association CustomMessageBox through WithForms, which hands the open form to a
 * callback. Its controls are then driven by name, to check the message text, the bold hover effect
 * on the link, the control panel launch, and the OK button.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Calbelia.Pen.Utils;

namespace Calbelia.Pen.RuleManager.Tests
{
	public class CustomMessageBoxTests : TestBase
	{
		/// <summary>
		/// Calls a control's non-public On&lt;Event&gt; method by reflection, matched on the exact
		/// argument type, so that the handlers wired in InitializeComponent run as they would on
		/// real input.
		/// </summary>
		private static void Raise(Control control, string method, EventArgs args)
		{
			control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null)
				.Invoke(control, new object[] { args });
		}

		[Fact]
		public void TheLink_TurnsBoldUnderTheMouse_AndOpensTheControlPanelAtPage2()
		{
			// The log is deleted first so that a leftover file can't satisfy the final check. The
			// test expects the click to write "2" plus a newline to a file beside the RuleManager
			// assembly.
			string log = Path.Combine(Path.GetDirectoryName(new Uri(typeof(LRuleManager).Assembly.CodeBase).LocalPath), "LAPCP.log");
			File.Delete(log);
			string message = null;
			bool[] bold = new bool[2];

			var seen = WithForms(() => new CustomMessageBox(CustomMessageBox.MessageBoxType.NLS_NOASSOCIATION).ShowDialog(), form =>
			{
				message = form.Controls.Cast<Control>().Single(c => c.Name == "m_msgLabel").Text;
				LinkLabel link = (LinkLabel)form.Controls.Cast<Control>().Single(c => c.Name == "m_cpllLink");
				Raise(link, "OnMouseEnter", EventArgs.Empty);
				bold[0] = link.Font.Bold;
				Raise(link, "OnMouseLeave", EventArgs.Empty);
				bold[1] = link.Font.Bold;
				Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
			});

			Assert.Equal(new[] { LResManager.GetString(UIPackage.CalbeliaActions, "CalbeliaActions") }, seen);
			Assert.Equal(LResManager.GetString(UIPackage.RuleManager, "NoApplicationSpecified"), message);
			Assert.Equal(new[] { true, false }, bold);
			// The log is checked through WaitFor, retried rather than read once.
			WaitFor(() => File.Exists(log) && File.ReadAllText(log) == "2" + Environment.NewLine);
		}

		[Fact]
		public void OK_ClosesTheBox()
		{
			int clicks = 0;

			WithForms(() => new CustomMessageBox(CustomMessageBox.MessageBoxType.NLS_NOASSOCIATION).ShowDialog(), form =>
			{
				// The first callback presses OK. If the box were still open for a second callback,
				// it would be closed by hand and clicks would reach 2, so a count of 1 proves that
				// OK closed the box.
				if (clicks++ == 0)
					form.Controls.OfType<Button>().Single().PerformClick();
				else
					form.Close();
			});

			Assert.Equal(1, clicks);
		}
	}
}
