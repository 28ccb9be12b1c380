// Stand-in for the pen software's Outlook and Lotus Notes handlers, which cannot run here:
// each item is written into the outbox folder (see LApplicationHandlers).
using Calbelia.Pen.DocumentRenderer;

namespace Calbelia.Pen.ApplicationHandlers.PIMHandler
{
	public class LOutlook
	{
		/// <summary>The user's calendar and to-do application; 0 is none.</summary>
		public enum OutlookTypeEnum
		{
			OUTLOOK = 1,
			LOTUS_NOTES = 2
		}
	}

	public class LOutlook97Translator
	{
		protected string m_Application = "Outlook 97";

		public void CreateNewMail(LDocumentRenderer aDocRend)
		{
			LApplicationHandlers.WriteItem(m_Application, "Mail", aDocRend);
		}

		public void CreateNewAppointment(LDocumentRenderer aDocRend)
		{
			LApplicationHandlers.WriteItem(m_Application, "Appointment", aDocRend);
		}

		public void CreateNewTask(LDocumentRenderer aDocRend)
		{
			LApplicationHandlers.WriteItem(m_Application, "Task", aDocRend);
		}
	}

	public class LOutlook2000Translator : LOutlook97Translator
	{
		public LOutlook2000Translator()
		{
			m_Application = "Outlook 2000";
		}
	}

	/// <summary>Creates Notes items of the form it is given; false when the item cannot be written.</summary>
	public class LLotusNotesTranslator
	{
		private string m_Form;

		public LLotusNotesTranslator(string form)
		{
			m_Form = form;
		}

		public bool CreateNewMail(LDocumentRenderer aDocRend)
		{
			return Create(aDocRend);
		}

		public bool CreateNewAppointment(LDocumentRenderer aDocRend)
		{
			return Create(aDocRend);
		}

		public bool CreateNewTask(LDocumentRenderer aDocRend)
		{
			return Create(aDocRend);
		}

		private bool Create(LDocumentRenderer aDocRend)
		{
			try
			{
				LApplicationHandlers.WriteItem("Lotus Notes", m_Form, aDocRend);
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
