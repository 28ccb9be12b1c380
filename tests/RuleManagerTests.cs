/*
 * Covers LRuleManager and LRule from end to end. It prepares and restores the rules file,
 * round-trips a rule through the DataSet, runs rules and single actions, and checks the
 * save-as-image dialog and which applications are available.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using Calbelia.Pen.Utils;
using Calbelia.Pen.Document;
using Calbelia.Pen.DocumentRenderer;

namespace Calbelia.Pen.RuleManager.Tests
{
	public class RuleManagerTests : TestBase
	{
		/// <summary>
		/// Builds an active rule for any activity, bound to the given page, without going through
		/// the rules file.
		/// </summary>
		private LRule Rule(LDocumentRenderer page, params LAction[] actions)
		{
			LRule rule = new LRule();
			rule.IsActive = true;
			rule.Criteria.Activity = RuleConst.ActivityEnum.All;
			rule.DocRend = page;
			rule.Actions.AddRange(actions);
			return rule;
		}

		[Fact]
		public void ApplyRule_RunsTheRuleThatMatchesThePage()
		{
			LDocumentRenderer page = Page("garden", "Sketch");

			new LRuleManager().ApplyRule(page.Document);

			// The default sketch rule exports to My Pictures, under the page name with a .jpg
			// extension.
			string pictures = LRegManager.GetSpecialFolderPath(LRegManager.SpecialFolderPathEnum.MyPictures);
			Assert.True(File.Exists(Path.Combine(pictures, "garden.jpg")));
			Assert.Equal(RuleConst.ActionEnum.ExportJpeg, Assert.Single(History(page.Document.FileName)).Action);
		}

		[Fact]
		public void FirstLaunch_PreparesTheRulesFilesOnce()
		{
			// The test setup starts as a first launch. Constructing the manager writes a rules
			// file with real folder paths in place of its "**" placeholders and clears the flag,
			// so a second manager reads the edited file instead of rewriting it.
			Assert.True(LRuleManager.IsFirstLaunch);

			new LRuleManager();

			string rules = File.ReadAllText(RuleConst.RulesXmlFilePath);
			string documents = LRegManager.GetSpecialFolderPath(LRegManager.SpecialFolderPathEnum.MyDocuments);
			string pictures = LRegManager.GetSpecialFolderPath(LRegManager.SpecialFolderPathEnum.MyPictures);
			Assert.Contains("Directory=\"" + Path.Combine(documents, "Calbelia Pen Projects") + "\"", rules);
			Assert.Contains("Directory=\"" + pictures + "\"", rules);
			Assert.DoesNotContain("**", rules);
			Assert.False(LRuleManager.IsFirstLaunch);

			File.WriteAllText(RuleConst.RulesXmlFilePath, rules.Replace("Sketches", "Drawings"));
			Assert.Equal("Drawings are saved as pictures", new LRuleManager().Rules[1].Description);
		}

		[Fact]
		public void ASetupAfterTheFirstLaunch_MakesManageRulesFilesPrepareThemAgain()
		{
			new LRuleManager();
			File.WriteAllText(RuleConst.RulesXmlFilePath, File.ReadAllText(RuleConst.RulesXmlFilePath).Replace("Sketches", "Drawings"));

			LRuleManager.ManageRulesFiles();
			Assert.Contains("Drawings", File.ReadAllText(RuleConst.RulesXmlFilePath));

			// A page setup date one day ahead, written with the en-US date format, makes
			// IsFirstLaunch true again. ManageRulesFiles then restores the default rules, which
			// undoes the "Drawings" edit.
			Registry.SetValue(@"HKEY_CURRENT_USER\Software\Calbelia\Pen", "PageSetupDate",
				DateTime.Now.AddDays(1).ToString(new CultureInfo("en-US")));
			Assert.True(LRuleManager.IsFirstLaunch);
			LRuleManager.ManageRulesFiles();
			Assert.Contains("Sketches", File.ReadAllText(RuleConst.RulesXmlFilePath));
		}

		[Fact]
		public void ARuleEditedInMemory_ComesBackTheSameFromTheSavedRules()
		{
			DataSet ds = LRuleManager.LoadDataSet();
			LRule rule = new LRules()[0];
			rule.IsActive = false;
			rule.Criteria = new LCriteria(RuleConst.ActivityEnum.All, "Budget", "alice", RuleConst.MatchingEnum.IsNot, RuleConst.MatchingEnum.StartsWith);
			rule.Actions = new ArrayList { new LActionMITo(true, "carol"), new LActionMITitle(false, "Plan"),
				new LActionOpenCalendar(true), new LActionExportJpeg(false, Folder) };

			// RuleToDataSet writes the rule into row 0 of every table. Reading it back through
			// LRules then proves that every field round-trips: the active flags, both patterns and
			// modes, the action types, the recipient and the export path.
			foreach (DataTable table in ds.Tables)
			{
				DataRow row = table.Rows[0];
				LRule.RuleToDataSet(table, rule, ref row, 0);
			}
			LRuleManager.SaveDataSet(ds);

			LRule back = new LRules()[0];
			Assert.False(back.IsActive);
			Assert.Equal(new object[] { RuleConst.ActivityEnum.All, "Budget", "alice", RuleConst.MatchingEnum.IsNot, RuleConst.MatchingEnum.StartsWith },
				new object[] { back.Criteria.Activity, back.Criteria.Title, back.Criteria.To, back.Criteria.MatchingTo, back.Criteria.MatchingTitle });
			LAction[] actions = back.Actions.Cast<LAction>().ToArray();
			Assert.Equal(new[] { RuleConst.ActionEnum.ModifyTo, RuleConst.ActionEnum.ModifyTitle, RuleConst.ActionEnum.OpenCalendar, RuleConst.ActionEnum.ExportJpeg },
				actions.Select(a => a.ActionType).ToArray());
			Assert.Equal(new[] { true, false, true, false }, actions.Select(a => a.IsActive));
			Assert.Equal("carol", ((LActionMITo)actions[0]).To);
			Assert.Equal(Folder, ((LActionExport)actions[3]).Path);
		}

		[Fact]
		public void ExecuteAction_RunsTheActionOnItsOwnThread_AsManual()
		{
			LDocumentRenderer page = Page();

			// ExecuteAction returns before the export is done, so the test waits for the file in
			// Folder. The run is recorded as manual, not automatic.
			LRuleManager.ExecuteAction(page, RuleConst.ActionEnum.ExportJpeg);

			WaitFor(() => File.Exists(Path.Combine(Folder, "page.jpg")));
			Assert.False(Assert.Single(History(page.Document.FileName)).IsAuto);
		}

		[Theory]
		[InlineData(1, "drawing", "drawing.jpg", 0xD8FF)]
		[InlineData(2, "drawing.jpg", "drawing.jpg.emf", 1)]
		public void SaveAsImage_SavesWhatTheDialogSays(int filter, string name, string saved, int magic)
		{
			LDocument page = Page().Document;

			var seen = WithForms(() => LRuleManager.SaveAsImage(page), form =>
			{
				// The exact type check leaves out derived combo boxes. The drop-down list is the
				// file-type filter, and the editable box takes the file name.
				ComboBox[] boxes = form.Controls.OfType<ComboBox>().Where(b => b.GetType() == typeof(ComboBox)).ToArray();
				boxes.Single(b => b.DropDownStyle == ComboBoxStyle.DropDownList).SelectedIndex = filter - 1;
				boxes.Single(b => b.DropDownStyle != ComboBoxStyle.DropDownList).Text = Path.Combine(Folder, name);
				form.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
			});

			Assert.Equal(new[] { LResManager.GetString(UIPackage.Backstage, "ActionExportAsImageDialogTitle") }, seen);
			Assert.Equal(magic, BitConverter.ToInt32(File.ReadAllBytes(Path.Combine(Folder, saved)), 0) & (magic == 1 ? -1 : 0xFFFF));
		}

		[Fact]
		public void Availability_FollowsTheInstalledApplications()
		{
			// With nothing installed, no application is available. Mapi enables email and Word
			// enables Word; calendar, to-do and Post-it only turn on once Notes and PostIt are
			// installed.
			Assert.False(LRuleManager.IsEmailAvailable || LRuleManager.IsWordAvailable || LRuleManager.IsCalendarAvailable ||
				LRuleManager.IsToDoAvailable || LRuleManager.IsPostItAvailable);

			Install("Mapi");
			Install("Word");
			Assert.True(LRuleManager.IsEmailAvailable && LRuleManager.IsWordAvailable);
			Assert.False(LRuleManager.IsCalendarAvailable || LRuleManager.IsToDoAvailable || LRuleManager.IsPostItAvailable);

			Install("Notes");
			Install("PostIt");
			Assert.True(LRuleManager.IsCalendarAvailable && LRuleManager.IsToDoAvailable && LRuleManager.IsPostItAvailable);
		}

		[Fact]
		public void ExecuteRule_RunsEditsThenExportsThenOpens()
		{
			Install("PostIt");
			LDocumentRenderer page = Page();
			// The actions are given out of order, yet the title edit still reaches the renamed
			// copy and the Post-it, and history lists ExportJpeg before OpenPostIt. So ExecuteRule
			// runs edits, then exports, then opens, and neither the edit nor the rename adds
			// history.
			LRule rule = Rule(page, new LActionOpenPostIt(true), new LActionExportRename(true, Out),
				new LActionExportJpeg(true, Out), new LActionMITitle(true, "Budget"));

			rule.ExecuteRule();

			Assert.Equal("Budget", new LDocument(Path.Combine(Out, "page.pen")).EditableEmbeddedTags.Subject);
			Assert.Equal(new[] { RuleConst.ActionEnum.ExportJpeg, RuleConst.ActionEnum.OpenPostIt },
				History(page.Document.FileName).Select(a => a.Action).ToArray());
			Assert.Contains("Subject: Budget", OutboxItem("page - Post-it - Sticky note.txt"));
		}

		[Fact]
		public void ExecuteRule_ShowsABoxForEachFailedAction()
		{
			File.WriteAllText(Out, "a file where the folder should be");
			// Both exports fail against the blocking file and each shows one box; the recipient
			// edit succeeds and shows none.
			LRule rule = Rule(Page(), new LActionExportJpeg(true, Path.Combine(Out, "x")),
				new LActionExportEmf(true, Path.Combine(Out, "x")), new LActionMITo(true, "carol"));

			var seen = WithForms(rule.ExecuteRule);

			string caption = LResManager.GetString(UIPackage.RuleManager, "EMExecutionActionCaption");
			Assert.Equal(new[] { caption, caption }, seen);
		}

		[Fact]
		public void Execute_RunsOnlyAMatchingOrManualRule_AndMarksManualRuns()
		{
			LDocumentRenderer page = Page();
			LRule rule = Rule(page, new LActionExportJpeg(true, Out));
			// The Email activity does not match the page, so Execute does nothing. With
			// IgnoreCriteria set, the rule runs anyway and the run is recorded as manual.
			rule.Criteria.Activity = RuleConst.ActivityEnum.Email;

			rule.Execute();
			Assert.Empty(History(page.Document.FileName));

			rule.IgnoreCriteria = true;
			rule.Execute();
			Assert.False(Assert.Single(History(page.Document.FileName)).IsAuto);
		}

		[Fact]
		public void TheObsoleteExecute_MarksARunWithIgnoredCriteriaAsManual()
		{
			LDocumentRenderer page = Page();
			LRule rule = Rule(null, new LActionExportJpeg(true, Out));

#pragma warning disable 612
			Assert.True(rule.Execute(page, false));
			Assert.True(rule.Execute(page, true));
#pragma warning restore 612

			Assert.Equal(new[] { true, false }, History(page.Document.FileName).Select(a => a.IsAuto));
		}
	}
}
