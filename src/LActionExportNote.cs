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
	/// Action exporting a doc to a word document
	/// </summary>
	public class LActionExportNote : LActionExport
	{
        public LActionExportNote( bool active, string path ) : base( active, path, RuleConst.ActionEnum.EXPORT_NOTE )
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
				try
				{
                    LApplicationHandlers.ExecuteIntrospection();

					if( LApplicationHandlers.isWordInstalled != 0 )
					{
						// create the path if not already present
						if( !CreatePath() )
							throw new Exception();
						
						// False as the last argument, together with the target path, saves the
						// document into the export folder rather than only opening it.
						LExportHandler.LaunchWord( aDocRend , Path, LApplicationHandlers.isWordInstalled, false );
					}
					else
						MessageBox.Show(null, LResManager.GetString(UIPackage.RuleManagerForm, "WordNotInstalled"),
										LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption"), MessageBoxButtons.OK, MessageBoxIcon.Warning );
					
					// add the action in the history of performed actions
					UpdateActionHistory( aDocRend, isAuto, Calbelia.Pen.Utils.RuleConst.ActionEnum.EXPORT_NOTE );

					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Ok;
					Message = LResManager.GetString(UIPackage.RuleManagerForm,"OKActionExportNote");
				}
				catch
				{
					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Nok;
					// notify that the action did not work
					status = false;
					Message = LResManager.GetString(UIPackage.RuleManagerForm,"EMActionExportNote");
				}
			}
			return status;
        }
	}	
}
