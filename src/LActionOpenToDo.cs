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
	/// Action exporting a doc to a ToDo item
	/// </summary>
	public class LActionOpenToDo : LActionOpen
	{
        /// <summary>
        /// Gets ExecutionOrder 2 and the OPEN_TODO type from the base constructor; only the active
        /// flag varies.
        /// </summary>
        public LActionOpenToDo( bool active ) : base( active, RuleConst.ActionEnum.OPEN_TODO )
        {
        }
        
		/// <summary>
		/// Execute the current action
		/// </summary>
		/// <param name="aDocRend"> document to perform the action on</param>
		public override bool Execute( LDocumentRenderer aDocRend, bool isAuto )
        {
			// Stays true for an inactive action, which is skipped without changing
			// ExecutionStatus.
			bool status = true;
			if ( IsActive )
			{
				// add the action in the history of performed actions
				UpdateActionHistory( aDocRend, isAuto, Calbelia.Pen.Utils.RuleConst.ActionEnum.OPEN_TODO  );
				
				// The history entry is written outside the try, so a failed task creation still
				// leaves it recorded.
				try
				{
					int prefValue = 0;
					LRegManager.GetValue( LRegManager.RegEnum.TODOLIST, ref prefValue, true );

					// A value of 0 after the read means no client has been associated, and the
					// else branch shows the no-association dialog instead of failing.
					if( 0 != prefValue )
					{
						switch( prefValue )
						{
						    // Microsoft Outlook (< 2003)
						    case (int) LOutlook.OutlookTypeEnum.OUTLOOK : 							
						        // Called inside each branch before that branch reads its install
						        // flag.
						        LApplicationHandlers.ExecuteIntrospection();
		                        
                                if( LApplicationHandlers.isOutlookInstalled != 0 )
						        {
                                    // V97 maps to the 97 translator, and V2000 and V2002 to the
                                    // 2000 translator; another nonzero version creates no task but
                                    // the action still ends Ok.
                                    switch (LApplicationHandlers.isOutlookInstalled )
                                    {
                                    case (uint) RuleConst.OutlookVersionEnum.V97 : 
										LOutlook97Translator	outlook97   = new LOutlook97Translator();
		                                outlook97.CreateNewTask( aDocRend );
		                                break;

                                    case (uint) RuleConst.OutlookVersionEnum.V2000:
                                    case (uint) RuleConst.OutlookVersionEnum.V2002:
										LOutlook2000Translator  outlook2000 = new LOutlook2000Translator();
		                                outlook2000.CreateNewTask( aDocRend );
		                                break;

		                            // should never occur
		                            default:
		                                break;
		                            }
		                        }						            
						        else
							        MessageBox.Show(null, LResManager.GetString(UIPackage.RuleManagerForm, "OutlookNotInstalled"),
										            LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning );		                
						        break;

						    // Lotus Notes 
						    case (int) LOutlook.OutlookTypeEnum.LOTUS_NOTES :            
                                LApplicationHandlers.ExecuteIntrospection();
		                        
                                if( LApplicationHandlers.isNotesInstalled != 0 )
						        {
                                    LLotusNotesTranslator notes = new LLotusNotesTranslator( "To Do" );
						            // A false return from CreateNewTask is shown as a login
						            // failure and leaves the status Ok.
						            if( !notes.CreateNewTask( aDocRend ) )
						                MessageBox.Show(null, LResManager.GetString(UIPackage.RuleManagerForm, "NotesLoginFailure"),
										                LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning );		                
						        }
						        else
							        MessageBox.Show(null, LResManager.GetString(UIPackage.RuleManagerForm, "NotesNotInstalled"),
											        LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
						        break;

						    // Preference values other than the two client kinds create nothing and
						    // still reach Ok.
						    default :
							    break;
						}
					}
					else
					{
						CustomMessageBox MsgBox = new CustomMessageBox( CustomMessageBox.MessageBoxType.NLS_NOASSOCIATION );
						MsgBox.ShowDialog();
						// Dispose is needed because a dialog closed after ShowDialog keeps its
						// resources until disposed.
						MsgBox.Dispose();
					}					

					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Ok;
					Message = LResManager.GetString(UIPackage.RuleManagerForm,"OKActionOpenToDo");
				}
				catch
				{
					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Nok;
					// notify that the action did not work
					status = false;
					Message = LResManager.GetString(UIPackage.RuleManagerForm,"EMActionOpenToDo");
				}
			}
			// False only after an exception; inactive actions and dialog outcomes return true.
			return status;
		}
    }
}
