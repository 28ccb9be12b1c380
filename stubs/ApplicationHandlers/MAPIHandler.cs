// Stand-in for the pen software's MAPI mail handler, which cannot run here: the mail is
// written into the outbox folder (see LApplicationHandlers).
using Calbelia.Pen.DocumentRenderer;

namespace Calbelia.Pen.ApplicationHandlers.MAPIHandler
{
	public class LMAPIHandler
	{
		public void CreateMail(LDocumentRenderer aDocRend)
		{
			LApplicationHandlers.WriteItem("MAPI", "Mail", aDocRend);
		}
	}
}
