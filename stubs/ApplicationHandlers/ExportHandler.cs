// Stand-in for the pen software's Word and Post-it handlers, which cannot run here: Word writes
// an RTF document of the page, Post-it a sticky note into the outbox folder (see
// LApplicationHandlers).
using System;
using System.IO;
using System.Text;
using System.Drawing.Imaging;
using Calbelia.Pen.DocumentRenderer;

namespace Calbelia.Pen.ApplicationHandlers.ExportHandler
{
	public class LExportHandler
	{
		/// <summary>
		/// Writes an RTF document holding the page's title and image: into path when exporting,
		/// into the outbox when opening.
		/// </summary>
		public static void LaunchWord(LDocumentRenderer aDocRend, string path, uint wordVersion, bool open)
		{
			string folder = open ? LApplicationHandlers.Outbox : path;
			Directory.CreateDirectory(folder);
			string image = Path.GetTempFileName();
			aDocRend.Save(image, ImageFormat.Jpeg);
			byte[] jpeg = File.ReadAllBytes(image);
			File.Delete(image);

			string title = aDocRend.Document.EditableEmbeddedTags.Subject;
			StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0\fs32 ");
			rtf.Append(title.Replace(@"\", @"\\").Replace("{", @"\{").Replace("}", @"\}")).Append(@"\par" + "\r\n");
			rtf.Append(@"{\pict\jpegblip ").Append(BitConverter.ToString(jpeg).Replace("-", "")).Append("}\\par}");
			File.WriteAllText(Path.Combine(folder,
				Path.GetFileNameWithoutExtension(aDocRend.Document.FileName) + ".rtf"), rtf.ToString());
		}

		public static void LaunchPostIt(LDocumentRenderer aDocRend)
		{
			LApplicationHandlers.WriteItem("Post-it", "Sticky note", aDocRend);
		}
	}
}
