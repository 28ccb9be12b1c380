using System;
using System.Text;
using Calbelia.Pen.Utils;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.Document;
using System.Windows.Forms;

using Calbelia.Pen.ApplicationHandlers;
using Calbelia.Pen.ApplicationHandlers.PIMHandler;
using Calbelia.Pen.ApplicationHandlers.MAPIHandler;
using Calbelia.Pen.ApplicationHandlers.ExportHandler;

namespace Calbelia.Pen.RuleManager
{
	/// <summary>
	/// Action opening a doc in a word document
	/// </summary>
	public class LActionOpenNote : LActionOpen
	{
        public LActionOpenNote( bool active ) : base( active, RuleConst.ActionEnum.OPEN_NOTE )
        {
        }

		/// <summary>
		/// Execute the current action
		/// </summary>
		/// <param name="aDocRend"> document to perform the action on</param>
		public override bool Execute( LDocumentRenderer aDocRend, bool isAuto)
        {
			bool status = true;
			if ( IsActive )
			{
				// add the action in the history of performed actions
				UpdateActionHistory( aDocRend, isAuto, Calbelia.Pen.Utils.RuleConst.ActionEnum.OPEN_NOTE );

				try
				{	
                    // Refreshes the flags so that the Word check below reflects the current
                    // install state.
                    LApplicationHandlers.ExecuteIntrospection();

					if( LApplicationHandlers.isWordInstalled != 0 )
					{
						// A null path and true as the last argument open the document in Word
						// without saving it to an export folder.
						LExportHandler.LaunchWord( aDocRend , null, LApplicationHandlers.isWordInstalled, true );
					}
					else
						MessageBox.Show(null, LResManager.GetString(UIPackage.RuleManagerForm, "WordNotInstalled"),
										LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
					

					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Ok;
					// Reached even when only the "not installed" warning was shown, so that case
					// is reported as Ok.
					Message = LResManager.GetString(UIPackage.RuleManagerForm,"OKActionOpenNote");
				}
				catch
				{
					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Nok;
					// notify that the action did not work
					status = false;
					Message = LResManager.GetString(UIPackage.RuleManagerForm,"EMActionOpenNote");
				}
			}
			return status;
        }
	}	
}
