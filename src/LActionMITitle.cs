using System;
using System.Text;
using Calbelia.Pen.Utils;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.Document;

namespace Calbelia.Pen.RuleManager
{
	/// <summary>
	/// Action modifying the agenda metadata build with the ICR data
	/// </summary>
	public class LActionMITitle : LActionModifyICR
	{
		protected string m_Title;

		/// <summary>
		/// Title to give to the document
		/// </summary>
		public string Title 
		{
			get { return m_Title ; }
			set { m_Title = value; }
		}

		/// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="active">Tells whether the action is active or not</param>
        /// <param name="title">Title to give to the current PenDocument</param>
        public LActionMITitle( bool active, string title ) : base( active, RuleConst.ActionEnum.MODIFY_ICR_TITLE )
        {
            m_Title = title;
        }

		/// <summary>
		/// Execute the current action
		/// </summary>
		/// <param name="aDocRend"> document to perform the action on</param>
		public override bool Execute( LDocumentRenderer aDocRend, bool isAuto )
        {
			// An inactive action returns true and leaves the status and message as they were.
			bool status = true;
			if( IsActive )
			{
				try
				{
					// The title goes into the Subject tag, and the document is saved at once, so
					// later export actions pick up the new title.
					aDocRend.Document.EditableEmbeddedTags.Subject = m_Title;
					aDocRend.Document.Save( );
					// No history entry is written for this action, unlike the open and export
					// actions.
					m_ExecutionStatus = ExecutionStatusEnum.Ok;
					Message = LResManager.GetString( UIPackage.RuleManagerForm, "OKActionMITitle" );
				}
				catch
				{
					m_ExecutionStatus = ExecutionStatusEnum.Nok;
					status = false;
					Message = LResManager.GetString( UIPackage.RuleManagerForm, "EMActionMITitle" );
				}
			}
			return status;
        }
    }
}
