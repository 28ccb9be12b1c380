using System;
using System.Text;
using Calbelia.Pen.Utils;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.Document;
using System.IO;
using System.Drawing.Imaging;

namespace Calbelia.Pen.RuleManager
{
	/// <summary>
	/// Action exporting a doc to EMF
	/// </summary>
	public class LActionExportEmf : LActionExport
	{
        public LActionExportEmf( bool active, string path ) : base( active, path, RuleConst.ActionEnum.EXPORT_EMF )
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
				// Unlike the JPEG export, no history entry is written for this action.
				try
                {
					string fileName = System.IO.Path.GetFileNameWithoutExtension( aDocRend.Document.FileName );
					// For example, "memo.pen" saved to "C:\Out" gives "C:\Out\memo.emf".
					string filePath = System.IO.Path.Combine( Path, fileName ) + ".emf";
					
					// create the path if not already present
					if( !CreatePath() )
						throw new Exception();
					
					// The same document renderer is saved in vector EMF format this time, not
					// JPEG.
					aDocRend.Save( filePath, ImageFormat.Emf, 1.0f );
					
					m_ExecutionStatus = ExecutionStatusEnum.Ok;
					Message = LResManager.GetString(UIPackage.RuleManagerForm, "OKActionExportEmf");
				}
				catch
				{
					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Nok;
					// notify that the action did not work
					status = false;
					Message = LResManager.GetString(UIPackage.RuleManagerForm, "EMActionExportEmf");
				}
			}
			return status;
        }
	}	
}
