using System;
using System.Text;
using Calbelia.Pen.Utils;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.Document;
using System.IO;

namespace Calbelia.Pen.RuleManager
{
	/// <summary>
	/// Action exporting a doc to a new Pen file with the new source path (the old document is unchanged)
	/// </summary>
	public class LActionExportRename : LActionExport
	{
		public LActionExportRename( bool active, string path ) : base( active, path, RuleConst.ActionEnum.EXPORT_RENAME )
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
					// The copy keeps the source file name, so exporting "memo.pen" to "C:\Out"
					// writes "C:\Out\memo.pen".
					string fileName = System.IO.Path.GetFileNameWithoutExtension( aDocRend.Document.FileName );
					string filePath = System.IO.Path.Combine( Path, fileName ) + ".pen";
					
					// create the path if not already present
					if( !CreatePath() )
						throw new Exception();
					
					// Saves a copy at the new path. Any later Save() with no argument in other
					// actions is not redirected here by this code.
					aDocRend.Document.Save( filePath );					
					// No history entry is written for this action.
					m_ExecutionStatus = ExecutionStatusEnum.Ok;
					Message = LResManager.GetString(UIPackage.RuleManagerForm, "OKActionExportRename");
				}
				catch
				{
					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Nok;
					// notify that the action did not work
					status = false;
					Message = LResManager.GetString(UIPackage.RuleManagerForm, "EMActionExportRename");
				}
			}
			return status;
        }
	}	
}
