/*
 * Runs each rule action against a page built by TestBase.Page and checks what it leaves behind: a
 * saved tag, an exported file, history entries in the page, or an item in the outbox where the
 * application handlers write. The Install, SetMailClient and SetPreference helpers run before the
 * action, because they decide which application the action uses. WithForms returns the captions of
 * the boxes shown while it runs. A default page is named "page", with subject "Minutes" and
 * recipient "bob", which is why files and items are named as they are.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using Calbelia.Pen.Utils;
using Calbelia.Pen.Document;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.ApplicationHandlers;

namespace Calbelia.Pen.RuleManager.Tests
{
	public class ActionTests : TestBase
	{
		[Fact]
		public void SetRecipient_SavesItInThePage()
		{
			LDocumentRenderer page = Page();
			LActionMITo action = new LActionMITo(true, "alice");

			Assert.True(action.Execute(page, true));

			// The page is read back from its file rather than from the object in memory, so a
			// recipient that was set but never saved fails the test.
			Assert.Equal("alice", new LDocument(page.Document.FileName).EditableEmbeddedTags.To);
			// On success, Message holds the localized OK text for this action.
			Assert.Equal(LResManager.GetString(UIPackage.RuleManagerForm, "OKActionMITo"), action.Message);
		}

		[Fact]
		public void SetTitle_SavesItInThePage()
		{
			LDocumentRenderer page = Page();

			Assert.True(new LActionMITitle(true, "Budget").Execute(page, true));

			Assert.Equal("Budget", new LDocument(page.Document.FileName).EditableEmbeddedTags.Subject);
		}

		[Fact]
		public void ExportJpeg_WritesTheImage_AndHistoryInThePageAndItsAttachedPages()
		{
			// The attached page is created first so that its file exists when the main page lists
			// it. The third argument to Page is a list of File elements; notes.txt is listed but
			// never created, and only the .pen attachment's history is checked.
			string attached = Page("attached").Document.FileName;
			LDocumentRenderer page = Page("page", "Sketch", "<File>attached.pen</File><File>notes.txt</File>");

			Assert.True(new LActionExportJpeg(true, Out).Execute(page, true));

			byte[] jpeg = File.ReadAllBytes(Path.Combine(Out, "page.jpg"));
			// A JPEG file starts with the bytes FF D8, so checking only these two bytes proves the
			// format without decoding the image.
			Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
			foreach (string path in new[] { page.Document.FileName, attached })
			{
				// Each page, the main one and its attachment, must hold exactly one history entry:
				// an automatic ExportJpeg.
				LHistoryAction entry = Assert.Single(History(path));
				Assert.Equal(RuleConst.ActionEnum.ExportJpeg, entry.Action);
				Assert.True(entry.IsAuto);
			}
		}

		[Fact]
		public void ExportEmf_WritesAnEnhancedMetafileWithOnePolylineAStroke()
		{
			Assert.True(new LActionExportEmf(true, Out).Execute(Page(), true));

			byte[] emf = File.ReadAllBytes(Path.Combine(Out, "page.emf"));
			// The EMF header record has type 1, the " EMF" signature at offset 40 and the total
			// file size at offset 48.
			Assert.Equal(1, BitConverter.ToInt32(emf, 0));
			Assert.Equal(" EMF", System.Text.Encoding.ASCII.GetString(emf, 40, 4));
			Assert.Equal(emf.Length, BitConverter.ToInt32(emf, 48));
			// The test expects the header to end at offset 88. The next record has type 4, a
			// polyline, and its point count sits 24 bytes into that record, after the type, the
			// size and the bounds: 3 points for the single stroke.
			Assert.Equal(4, BitConverter.ToInt32(emf, 88));
			Assert.Equal(3, BitConverter.ToInt32(emf, 88 + 24));
		}

		[Fact]
		public void ExportRename_WritesACopyThatReadsBack_AndLeavesThePage()
		{
			LDocumentRenderer page = Page();
			string original = page.Document.FileName;

			Assert.True(new LActionExportRename(true, Out).Execute(page, true));

			LDocument copy = new LDocument(Path.Combine(Out, "page.pen"));
			Assert.Equal("Minutes", copy.EditableEmbeddedTags.Subject);
			// The copy in Out must hold the same subject and first stroke as the page, while the
			// page itself keeps its original file name.
			Assert.Equal(page.Document.Strokes[0], copy.Strokes[0]);
			Assert.Equal(original, page.Document.FileName);
		}

		[Fact]
		public void ExportNote_WritesAWordDocumentOfThePage()
		{
			// Without Word installed, ExportNote takes the missing-application path instead of
			// writing an RTF file.
			Install("Word");

			Assert.True(new LActionExportNote(true, Out).Execute(Page(), true));

			string rtf = File.ReadAllText(Path.Combine(Out, "page.rtf"));
			Assert.StartsWith(@"{\rtf1", rtf);
			Assert.Contains("Minutes", rtf);
			// The page picture is embedded in the RTF as a hex JPEG blip, so it starts with FFD8.
			Assert.Contains(@"{\pict\jpegblip FFD8", rtf);
		}

		[Fact]
		public void AFailedExport_IsNok_WithItsMessage()
		{
			// Placing a file at Out makes it impossible to create the pictures folder beneath it,
			// so the export takes its failure path.
			File.WriteAllText(Out, "a file where the folder should be");
			LActionExportJpeg action = new LActionExportJpeg(true, Path.Combine(Out, "pictures"));

			Assert.False(action.Execute(Page(), true));

			Assert.Equal(LAction.ExecutionStatusEnum.Nok, action.ExecutionStatus);
			Assert.Equal(LResManager.GetString(UIPackage.RuleManagerForm, "EMActionExportJpeg"), action.Message);
		}

		[Fact]
		public void AnInactiveAction_DoesNothing()
		{
			LDocumentRenderer page = Page();
			LActionExportJpeg action = new LActionExportJpeg(false, Out);

			// An inactive action still returns true, but its status stays NeverTried, and it
			// creates no folder and no history.
			Assert.True(action.Execute(page, true));

			Assert.Equal(LAction.ExecutionStatusEnum.NeverTried, action.ExecutionStatus);
			Assert.False(Directory.Exists(Out));
			Assert.Empty(History(page.Document.FileName));
		}

		/// <summary>
		/// The mail client name, together with the installed application and its version, picks the
		/// item name. For Outlook, version 8 gives "Outlook 97" and version 10 gives "Outlook
		/// 2000"; a client that is neither Outlook nor Notes goes through MAPI.
		/// </summary>
		[Theory]
		[InlineData("Microsoft Outlook", "Outlook", 8, "page - Outlook 97 - Mail.txt")]
		[InlineData("Microsoft Outlook", "Outlook", 10, "page - Outlook 2000 - Mail.txt")]
		[InlineData("Lotus Notes", "Notes", 1, "page - Lotus Notes - Memo.txt")]
		[InlineData("Mozilla Thunderbird", "Mapi", 1, "page - MAPI - Mail.txt")]
		public void OpenEmail_GoesThroughTheDefaultMailClient(string client, string application, int installed, string item)
		{
			SetMailClient(client);
			Install(application, installed);
			LActionOpenEmail action = new LActionOpenEmail(true);

			Assert.True(action.Execute(Page(), true));

			// The item starts with header lines separated by CRLF, taken from the page's default
			// recipient and subject.
			Assert.Contains("To: bob\r\nSubject: Minutes", OutboxItem(item));
			// Next to each mail item, a JPEG of the page is written with the same base name.
			Assert.True(File.Exists(Path.Combine(LApplicationHandlers.Outbox, item.Replace(".txt", ".jpg"))));
			Assert.Equal(LAction.ExecutionStatusEnum.Ok, action.ExecutionStatus);
		}

		[Fact]
		public void OpenEmail_WithNoDefaultMailClient_IsNok()
		{
			// MAPI is installed but no default mail client is set, so the action fails and shows
			// the EMActionOpenMail message.
			Install("Mapi");
			LActionOpenEmail action = new LActionOpenEmail(true);

			Assert.False(action.Execute(Page(), true));

			Assert.Equal(LResManager.GetString(UIPackage.RuleManagerForm, "EMActionOpenMail"), action.Message);
		}

		/// <summary>
		/// Preference value 1 selects Outlook and 2 selects Notes. With Outlook chosen, its
		/// installed version sets the item name: 9 gives "Outlook 2000" and 8 gives "Outlook 97".
		/// </summary>
		[Theory]
		[InlineData(true, "Calendar", 1, 9, "page - Outlook 2000 - Appointment.txt")]
		[InlineData(true, "Calendar", 2, 0, "page - Lotus Notes - Calendar Entry.txt")]
		[InlineData(false, "TodoList", 1, 8, "page - Outlook 97 - Task.txt")]
		[InlineData(false, "TodoList", 2, 0, "page - Lotus Notes - To Do.txt")]
		public void OpenCalendarAndToDo_GoThroughThePreferredApplication(bool calendar, string preference, int value, int outlook, string item)
		{
			SetPreference(preference, value);
			Install("Outlook", outlook);
			Install("Notes");
			LAction action = calendar ? (LAction)new LActionOpenCalendar(true) : new LActionOpenToDo(true);

			Assert.True(action.Execute(Page(), true));

			Assert.Contains("Subject: Minutes", OutboxItem(item));
		}

		[Fact]
		public void OpenCalendarAndToDo_WithNoPreference_ShowTheNoAssociationBox()
		{
			Install("Outlook", 9);
			LDocumentRenderer page = Page();

			var seen = WithForms(delegate
			{
				Assert.True(new LActionOpenCalendar(true).Execute(page, true));
				Assert.True(new LActionOpenToDo(true).Execute(page, true));
			});

			string caption = LResManager.GetString(UIPackage.CalbeliaActions, "CalbeliaActions");
			Assert.Equal(new[] { caption, caption }, seen);
			Assert.False(Directory.Exists(LApplicationHandlers.Outbox));
		}

		[Fact]
		public void OpenNote_OpensAWordDocumentOfThePage()
		{
			Install("Word");

			Assert.True(new LActionOpenNote(true).Execute(Page(), true));

			Assert.Contains("Minutes", OutboxItem("page.rtf"));
		}

		[Fact]
		public void OpenPostIt_CreatesAStickyNote()
		{
			Install("PostIt");

			Assert.True(new LActionOpenPostIt(true).Execute(Page(), false));

			Assert.Contains("To: bob", OutboxItem("page - Post-it - Sticky note.txt"));
		}

		/// <summary>Each open or export action whose application is missing warns and still reports Ok.</summary>
		[Theory]
		[InlineData(RuleConst.ActionEnum.OpenEmail, "Microsoft Outlook", "Mapi")]
		[InlineData(RuleConst.ActionEnum.OpenEmail, "Lotus Notes", "Outlook")]
		[InlineData(RuleConst.ActionEnum.OpenEmail, "Other", "Notes")]
		[InlineData(RuleConst.ActionEnum.OpenCalendar, "", "Notes")]
		[InlineData(RuleConst.ActionEnum.OpenToDo, "", "Outlook")]
		[InlineData(RuleConst.ActionEnum.OpenNote, "", "PostIt")]
		[InlineData(RuleConst.ActionEnum.ExportNote, "", "PostIt")]
		[InlineData(RuleConst.ActionEnum.OpenPostIt, "", "Word")]
		public void AMissingApplication_GivesItsWarningBox(RuleConst.ActionEnum type, string mailClient, string installed)
		{
			// Each row installs only an application the action does not use. Calendar prefers
			// Outlook (1) but only Notes is installed; To-do prefers Notes (2) but only Outlook is
			// installed; each mail client row is paired with some other application.
			SetMailClient(mailClient);
			Install(installed, 9);
			SetPreference("Calendar", 1);
			SetPreference("TodoList", 2);
			LAction action = type == RuleConst.ActionEnum.OpenEmail ? new LActionOpenEmail(true)
				: type == RuleConst.ActionEnum.OpenCalendar ? new LActionOpenCalendar(true)
				: type == RuleConst.ActionEnum.OpenToDo ? new LActionOpenToDo(true)
				: type == RuleConst.ActionEnum.OpenNote ? new LActionOpenNote(true)
				: type == RuleConst.ActionEnum.ExportNote ? (LAction)new LActionExportNote(true, Out)
				: new LActionOpenPostIt(true);
			LDocumentRenderer page = Page();

			var seen = WithForms(() => Assert.True(action.Execute(page, true)));

			// Exactly one box must appear, captioned EMExecutionActionCaption, and nothing may
			// reach the outbox.
			Assert.Equal(new[] { LResManager.GetString(UIPackage.RuleManagerForm, "EMExecutionActionCaption") }, seen);
			Assert.Equal(LAction.ExecutionStatusEnum.Ok, action.ExecutionStatus);
			Assert.False(Directory.Exists(LApplicationHandlers.Outbox));
		}
	}
}
