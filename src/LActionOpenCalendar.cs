/*
 * Creates a calendar item from the rendered document in the client chosen by the CALENDAR registry
 * preference. Execute first records the action in the document history. It then reads the
 * preference, runs the installation check, and dispatches on client kind and installed version to
 * a translator's CreateNewAppointment. An unset preference, a missing client or a failed login
 * only shows a dialog, and the action still ends Ok. Only an exception reaches the catch, which
 * sets Nok and returns false.
 */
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
	/// Action exporting a doc to a calendar entry
	/// </summary>
	public class LActionOpenCalendar : LActionOpen
	{
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="active">Tells whether the action is active or not</param>
        public LActionOpenCalendar( bool active ) : base( active, RuleConst.ActionEnum.OPEN_CALENDAR )
        {
        }

		/// <summary>
		/// Execute the current action
		/// </summary>
		/// <param name="aDocRend"> document to perform the action on</param>
		public override bool Execute( LDocumentRenderer aDocRend, bool isAuto)
        {
			// Stays true for an inactive action, which is skipped without changing
			// ExecutionStatus.
			bool status = true;
			if ( IsActive )
			{
				// add the action in the history of performed actions
				UpdateActionHistory( aDocRend, isAuto, Calbelia.Pen.Utils.RuleConst.ActionEnum.OPEN_CALENDAR );
				
				// History is written before the try, so it is recorded even when creating the
				// appointment fails; UpdateActionHistory swallows its own exceptions.
				try
				{
					int prefValue = 0;
					LRegManager.GetValue( LRegManager.RegEnum.CALENDAR, ref prefValue, true );

					// If prefValue is still 0 after the read, no client is associated and the else
					// branch shows the no-association dialog instead of failing.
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
                                    // A nonzero flag also carries the version: V97 uses the 97
                                    // translator, and V2000 and V2002 share the 2000 translator.
                                    // Any other nonzero value creates nothing yet still ends Ok.
                                    switch (LApplicationHandlers.isOutlookInstalled )
                                    {
                                    case (uint) RuleConst.OutlookVersionEnum.V97 :
										LOutlook97Translator	outlook97   = new LOutlook97Translator();
										outlook97.CreateNewAppointment( aDocRend );
		                                break;

                                    case (uint) RuleConst.OutlookVersionEnum.V2000:
                                    case (uint) RuleConst.OutlookVersionEnum.V2002:
										LOutlook2000Translator  outlook2000 = new LOutlook2000Translator();
										outlook2000.CreateNewAppointment( aDocRend );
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
                                    LLotusNotesTranslator notes = new LLotusNotesTranslator( "Calendar Entry" );
						            // A false return is shown as a login-failure warning and does
						            // not change the Ok outcome.
						            if( !notes.CreateNewAppointment( aDocRend ) )
						                MessageBox.Show(null, LResManager.GetString(UIPackage.RuleManagerForm, "NotesLoginFailure"),
										                LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning );		                
						        }
						        else
							        MessageBox.Show(null, LResManager.GetString(UIPackage.RuleManagerForm, "NotesNotInstalled"),
											        LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
						        break;

						    // A preference value matching neither client kind creates nothing and
						    // falls through to Ok.
						    default :
							    break;
						}
					}
					else
					{
						CustomMessageBox MsgBox = new CustomMessageBox( CustomMessageBox.MessageBoxType.NLS_NOASSOCIATION );
						MsgBox.ShowDialog();
						// A form shown with ShowDialog is not disposed when it closes, so it is
						// disposed here explicitly.
						MsgBox.Dispose();
					}
					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Ok;
					Message = LResManager.GetString(UIPackage.RuleManagerForm,"OKActionOpenCalendar");
				}
				catch
				{
					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Nok;
					// notify that the action did not work
					status = false;
					Message = LResManager.GetString(UIPackage.RuleManagerForm,"EMActionOpenCalendar");
				}
			}
			// True on success or when inactive, false only when an exception was caught.
			return status;
        }
	}	
}
