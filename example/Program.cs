using System;
using Calbelia.Pen.Utils;
using Calbelia.Pen.Document;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.RuleManager;

namespace Calbelia.Pen.RuleManagerExample
{
	/// <summary>
	/// The pen application's part: hands a page to the rule manager and shows what became of it.
	/// </summary>
	static class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.WriteLine("usage: RuleManagerExample.exe PAGE.pen [ACTION|image]");
				return 1;
			}
			string page = args[0];
			Console.WriteLine("Available: e-mail {0}, Word {1}, calendar {2}, to-do {3}, Post-it {4}",
				LRuleManager.IsEmailAvailable, LRuleManager.IsWordAvailable, LRuleManager.IsCalendarAvailable,
				LRuleManager.IsToDoAvailable, LRuleManager.IsPostItAvailable);

			// The page is printed once every thread of the run has ended (ExecuteAction starts one).
			AppDomain.CurrentDomain.ProcessExit += delegate { Print(new LDocument(page)); };

			LDocument doc = new LDocument(page);
			if (args.Length == 1)
			{
				new LRuleManager().ApplyRule(doc);
			}
			else if (args[1] == "image")
			{
				LRuleManager.SaveAsImage(doc);
			}
			else
			{
				LDocumentRenderer renderer = new LDocumentRenderer();
				renderer.BuildImage(doc);
				LRuleManager.ExecuteAction(renderer, (RuleConst.ActionEnum)Enum.Parse(typeof(RuleConst.ActionEnum), args[1]));
			}
			return 0;
		}

		static void Print(LDocument doc)
		{
			LEditableTags tags = doc.EditableEmbeddedTags;
			Console.WriteLine("Page {0}: To \"{1}\", Subject \"{2}\", Activity {3}, Done {4}",
				doc.FileName, tags.To, tags.Subject, tags.Activity, tags.Done);
			foreach (LHistoryAction action in doc.History.Actions)
			{
				Console.WriteLine("  {0:u} {1} {2} {3}", action.Date, action.Action, action.Status,
					action.IsAuto ? "automatic" : "manual");
			}
		}
	}
}
