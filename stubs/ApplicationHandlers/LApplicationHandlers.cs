// Stand-in for the pen software's office application handlers (Outlook, Lotus Notes, MAPI
// mail, Word, Post-it notes), which cannot run here. Which applications are installed is read
// from HKEY_CURRENT_USER\Software\Calbelia\StandIn; each application writes what it creates
// into the outbox folder <temp folder>/CalbeliaStandIn.
using System;
using System.IO;
using System.Drawing.Imaging;
using Microsoft.Win32;
using Calbelia.Pen.DocumentRenderer;

namespace Calbelia.Pen.ApplicationHandlers
{
	public class LApplicationHandlers
	{
		/// <summary>The installed Outlook version (an OutlookVersionEnum value), 0 when none.</summary>
		public static uint isOutlookInstalled;
		public static uint isNotesInstalled;
		public static uint isMapiInstalled;
		public static uint isWordInstalled;
		public static uint isPostitInstalled;

		/// <summary>The folder the stand-in applications write their items into.</summary>
		public static string Outbox
		{
			get { return Path.Combine(Path.GetTempPath(), "CalbeliaStandIn"); }
		}

		/// <summary>Reads which applications are installed; a missing value means not installed.</summary>
		public static void ExecuteIntrospection()
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Calbelia\StandIn"))
			{
				isOutlookInstalled = Installed(key, "Outlook");
				isNotesInstalled = Installed(key, "Notes");
				isMapiInstalled = Installed(key, "Mapi");
				isWordInstalled = Installed(key, "Word");
				isPostitInstalled = Installed(key, "PostIt");
			}
		}

		private static uint Installed(RegistryKey key, string name)
		{
			return key == null ? 0 : Convert.ToUInt32(key.GetValue(name, 0));
		}

		/// <summary>
		/// Writes an item of an application into the outbox: a text file with the page's
		/// recipient and title, and the page image beside it.
		/// </summary>
		internal static void WriteItem(string application, string kind, LDocumentRenderer aDocRend)
		{
			Directory.CreateDirectory(Outbox);
			string item = Path.Combine(Outbox, string.Format("{0} - {1} - {2}",
				Path.GetFileNameWithoutExtension(aDocRend.Document.FileName), application, kind));
			aDocRend.Save(item + ".jpg", ImageFormat.Jpeg);
			File.WriteAllText(item + ".txt", string.Format(
				"Application: {0}\r\nItem: {1}\r\nTo: {2}\r\nSubject: {3}\r\nImage: {4}.jpg\r\n", application, kind,
				aDocRend.Document.EditableEmbeddedTags.To, aDocRend.Document.EditableEmbeddedTags.Subject, item));
		}
	}
}
