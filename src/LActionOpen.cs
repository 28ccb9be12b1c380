/*
 * Base for actions that hand a document to an outside application; ExecutionOrder 2 places them
 * after ICR changes (0) and exports (1).
 */
using Microsoft.Win32;
using System.Windows.Forms;
using Calbelia.Pen.ApplicationHandlers;
using Calbelia.Pen.ApplicationHandlers.PIMHandler;
using Calbelia.Pen.ApplicationHandlers.MAPIHandler;
using Calbelia.Pen.ApplicationHandlers.ExportHandler;


namespace Calbelia.Pen.RuleManager
{
	/// <summary>
	/// Base class for open action classes
	/// </summary>
	public abstract class LActionOpen : LAction
	{
		protected LActionOpen( bool active, Calbelia.Pen.Utils.RuleConst.ActionEnum actionType ) : base( active, actionType )
		{
			m_ExecutionOrder = 2;
		}
	}
}
