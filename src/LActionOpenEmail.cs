/*
 * Opens a new mail for the rendered document in the system's default mail client. Execute records
 * the action in the history, reads the default value of the Clients\Mail key under HKLM, and runs
 * the installation check. It then picks a handler by that name: a name matching the "Outlook"
 * tests goes to a versioned translator, a "Notes" name goes to the Notes translator, and anything
 * else goes to the MAPI handler. A missing client shows a warning and the action still ends Ok;
 * only exceptions give Nok and false.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.Windows.Forms;

using Calbelia.Pen.ApplicationHandlers;
using Calbelia.Pen.ApplicationHandlers.PIMHandler;
using Calbelia.Pen.ApplicationHandlers.MAPIHandler;
using Calbelia.Pen.ApplicationHandlers.ExportHandler;

using Calbelia.Pen.Utils;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.Document;

namespace Calbelia.Pen.RuleManager
{
	/// <summary>
	/// Action for sending to a mail
	/// </summary>
	public class LActionOpenEmail : LActionOpen
	{
		public LActionOpenEmail(bool active) : base( active, RuleConst.ActionEnum.OPEN_MAIL )
		{
		}

		/// <summary>
		/// Execute the current action
		/// </summary>
		/// <param name="aDocRend"> document to perform the action on</param>
		public override bool Execute( LDocumentRenderer aDocRend, bool isAuto)
		{
			// An inactive action returns true without touching ExecutionStatus.
			bool status = true;
			if ( IsActive )
			{
				// add the action in the history of performed actions
				UpdateActionHistory( aDocRend, isAuto, Calbelia.Pen.Utils.RuleConst.ActionEnum.OPEN_MAIL );
				
				// The history entry is added before the try, so it stays even if creating the mail
				// fails.
				try
				{
					RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Clients\\Mail");
					// The key's unnamed default value names the default client; when it is unset,
					// the fallback "-1" matches neither name test and selects the MAPI branch.
					string regValue = (string)regKey.GetValue("", "-1");
					regKey.Close();

                    // Run once before the branches, since each branch reads an install flag
                    // afterwards.
                    LApplicationHandlers.ExecuteIntrospection();

					// pick the handler matching the default mail client
					if ( regValue.EndsWith("Outlook") || regValue.Equals("Microsoft Outlook") ) 
					{
		                if( LApplicationHandlers.isOutlookInstalled != 0 )
		                {
                            // V97 uses the 97 translator, and V2000 and V2002 share the 2000
                            // translator; any other nonzero value creates no mail but still ends
                            // Ok.
                            switch (LApplicationHandlers.isOutlookInstalled )
                            {
                            case (uint) RuleConst.OutlookVersionEnum.V97 :
								LOutlook97Translator	outlook97   = new LOutlook97Translator();
								outlook97.CreateNewMail( aDocRend );	
		                        break;

                            case (uint) RuleConst.OutlookVersionEnum.V2000:
                            case (uint) RuleConst.OutlookVersionEnum.V2002:
								LOutlook2000Translator  outlook2000 = new LOutlook2000Translator();
								outlook2000.CreateNewMail( aDocRend );
		                        break;

		                        // should never occur
		                        default:
		                        break;
		                    }
		                }	
						else
							MessageBox.Show(null, LResManager.GetString(UIPackage.RuleManagerForm, "OutlookNotInstalled"),
										LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning );		                
		            }
		            else if( (regValue.EndsWith("Notes")) || regValue.Equals("Lotus Notes") )
		            {
		                if( LApplicationHandlers.isNotesInstalled != 0 )
		                {
							LLotusNotesTranslator notes = new LLotusNotesTranslator( "Memo" );	
							// A false result from CreateNewMail is reported as a login failure,
							// not as an error status.
							if( !notes.CreateNewMail( aDocRend ) )
								MessageBox.Show(null, LResManager.GetString(UIPackage.RuleManagerForm, "NotesLoginFailure"),
												LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning );		                
		                }
						else
							MessageBox.Show(null, LResManager.GetString(UIPackage.RuleManagerForm, "NotesNotInstalled"),
											LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
					}
		            else
		            {
		                // Fallback for every other client name, including the unset "-1" case.
		                if( LApplicationHandlers.isMapiInstalled != 0 )
		                {
							LMAPIHandler	mapi = new LMAPIHandler();
		                    mapi.CreateMail( aDocRend );
		                }
						else
							MessageBox.Show(null, LResManager.GetString(UIPackage.RuleManagerForm, "MapiNotInstalled"),
											LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
		            }

					// Reached even after a warning dialog, so Ok means no exception was thrown
					// rather than that a mail was created.
					m_ExecutionStatus = ExecutionStatusEnum.Ok;
					Message = LResManager.GetString(UIPackage.RuleManagerForm, "OKActionOpenMail");
				}
				catch
				{
					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Nok;
					// notify that the action did not work
					status = false;
					Message = LResManager.GetString(UIPackage.RuleManagerForm, "EMActionOpenMail");
				}
			}

			return status;
        }
    }
}
