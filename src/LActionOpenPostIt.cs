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
	/// Action opening a doc as a sticky note
	/// </summary>
	public class LActionOpenPostIt : LActionOpen
	{
        public LActionOpenPostIt( bool active ) : base( active, RuleConst.ActionEnum.OPEN_POSTIT )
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
				UpdateActionHistory( aDocRend, isAuto, Calbelia.Pen.Utils.RuleConst.ActionEnum.OPEN_POSTIT );

				try
				{
                    // Refreshes the installed-application flags so isPostitInstalled is current.
                    LApplicationHandlers.ExecuteIntrospection();

					if( LApplicationHandlers.isPostitInstalled != 0 )
					{
						// Launched only when the sticky-note application was detected; otherwise
						// just a warning is shown.
						LExportHandler.LaunchPostIt( aDocRend );
					}
					else
						MessageBox.Show(null, LResManager.GetString(UIPackage.RuleManagerForm, "PostitNotInstalled"),
										LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
					

					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Ok;
					Message = LResManager.GetString(UIPackage.RuleManagerForm,"OKActionOpenPostIt");
				}
				catch
				{
					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Nok;
					// notify that the action did not work
					status = false;
					Message = LResManager.GetString(UIPackage.RuleManagerForm,"EMActionOpenPostIt");
				}
			}
			return status;
        }
	}	
}
