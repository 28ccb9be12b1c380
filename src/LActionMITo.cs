using System;
using System.Text;
using Calbelia.Pen.Utils;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.Document;

namespace Calbelia.Pen.RuleManager
{
	/// <summary>
	/// Action modifying the agenda metadata buid with the ICR data
	/// </summary>
	public class LActionMITo : LActionModifyICR
	{		
		protected string m_To;

		/// <summary>
		/// Destination for the document
		/// </summary>
		public string To 
		{
			get { return m_To ; }
			set { m_To = value; }
		}

        /// <summary>
        /// Default constructor
        /// </summary>
		/// <param name="active">Tells whether the action is active or not</param>
        /// <param name="to">Destination to give to the current PenDocument</param>
		public LActionMITo( bool active, string to ) : base( active, RuleConst.ActionEnum.MODIFY_ICR_TO )
        {
			m_To = to;
        }

		/// <summary>
		/// Execute the current action
		/// </summary>
		/// <param name="aDocRend"> document to perform the action on</param>
		public override bool Execute( LDocumentRenderer aDocRend, bool isAuto )
        {
			// An inactive action counts as a success, so it never makes a rule fail.
			bool status = true;
			if ( IsActive ) 
			{
				try
				{ 
					// The recipient is written into the editable tags and the document is saved
					// straight away; no history entry is added for this action.
					aDocRend.Document.EditableEmbeddedTags.To = m_To;
					aDocRend.Document.Save();					
					// The status becomes Ok only after Save returns; an exception from the setter
					// or from Save lands in the catch.
					m_ExecutionStatus = ExecutionStatusEnum.Ok;
					Message = LResManager.GetString(UIPackage.RuleManagerForm, "OKActionMITo");
				}
				catch 
				{
					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Nok;
					// notify that the action did not work
					status = false;
					Message = LResManager.GetString(UIPackage.RuleManagerForm, "EMActionMITo");
				}
			}
			return status;
	    }
    }
}
