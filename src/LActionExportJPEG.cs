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
	/// Action exporting a doc in JPEG
	/// </summary>
	public class LActionExportJpeg : LActionExport
	{
        public LActionExportJpeg( bool active, string path ) : base( active, path, RuleConst.ActionEnum.EXPORT_JPEG )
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
					// The image is named after the document without its extension. For example,
					// "memo.pen" exported to "C:\Out" becomes "C:\Out\memo.jpg", and an existing
					// file there is the target.
					string fileName = System.IO.Path.GetFileNameWithoutExtension( aDocRend.Document.FileName );
					string filePath = System.IO.Path.Combine( Path, fileName ) + ".jpg";

					// create the path if not already present
					if( !CreatePath() )
						throw new Exception();

					// A quality of 1.0f requests maximum JPEG quality.
					aDocRend.Save( filePath, ImageFormat.Jpeg, 1.0f );

					// add the action in the history of performed actions
					UpdateActionHistory( aDocRend, isAuto, Calbelia.Pen.Utils.RuleConst.ActionEnum.EXPORT_JPEG );

					m_ExecutionStatus = ExecutionStatusEnum.Ok;
					Message = LResManager.GetString(UIPackage.RuleManagerForm, "OKActionExportJpeg");
				}
				catch
				{
					// update the execution status
					m_ExecutionStatus = ExecutionStatusEnum.Nok;
					// notify that the action did not work
					status = false;
					Message = LResManager.GetString(UIPackage.RuleManagerForm, "EMActionExportJpeg");
				}
			}
			else
			{
				// Matches the initial value; an inactive export is a success.
				status = true;
			}
			return status;
        }
	}	
}
