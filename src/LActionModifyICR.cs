using Calbelia.Pen.Utils;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.Document;

namespace Calbelia.Pen.RuleManager
{
	/// <summary>
	/// Base class for actions modifying the document content
	/// </summary>
	public abstract class LActionModifyICR : LAction
	{
		protected LActionModifyICR( bool active, RuleConst.ActionEnum actionType ) : base( active, actionType )
		{
			// Order 0 places content edits before exports (1) and open actions (2), so later
			// actions see the new title or recipient.
			m_ExecutionOrder = 0;
		}
    }
}
