using System.Windows.Forms;

namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// Base form of the pen's dialogs: a fixed, centred box outside the task bar.
	/// </summary>
	public class LioDialog : Form
	{
		public LioDialog()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
		}
	}
}
