using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.Win32;
using Xunit;
using Calbelia.Pen.Utils;
using Calbelia.Pen.Document;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.ApplicationHandlers;

// The tests share the registry, the rules files and the outbox, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calbelia.Pen.RuleManager.Tests
{
	/// <summary>
	/// Every test starts from a fresh profile: no rules files, no pen or stand-in registry
	/// values, no default mail client, an empty outbox, and a folder of its own for its pages.
	/// </summary>
	public abstract class TestBase
	{
		protected readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		/// <summary>The folder the tests export into.</summary>
		protected string Out { get { return Path.Combine(Folder, "out"); } }

		protected TestBase()
		{
			Registry.CurrentUser.DeleteSubKeyTree(@"Software\Calbelia", false);
			Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Clients", false);
			File.Delete(RuleConst.RulesXmlFilePath);
			File.Delete(RuleConst.RulesXmlSchemaFilePath);
			if (Directory.Exists(LApplicationHandlers.Outbox))
				Directory.Delete(LApplicationHandlers.Outbox, true);
			Directory.CreateDirectory(Folder);
		}

		/// <summary>Marks a stand-in application as installed (Outlook takes its version).</summary>
		protected static void Install(string application, int value = 1)
		{
			Registry.SetValue(@"HKEY_CURRENT_USER\Software\Calbelia\StandIn", application, value);
		}

		protected static void SetMailClient(string name)
		{
			Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Clients\Mail", "", name);
		}

		/// <summary>Sets the user's Calendar or TodoList application (an OutlookTypeEnum value).</summary>
		protected static void SetPreference(string name, int value)
		{
			Registry.SetValue(@"HKEY_CURRENT_USER\Software\Calbelia\Pen", name, value);
		}

		/// <summary>Writes a finished page in the .pen format and returns a renderer holding it.</summary>
		protected LDocumentRenderer Page(string name = "page", string activity = "Sketch", string attachments = "")
		{
			string path = Path.Combine(Folder, name + ".pen");
			File.WriteAllText(path, "<PenDocument><Tags><To>bob</To><Subject>Minutes</Subject><Activity>" + activity +
				"</Activity><Done>true</Done></Tags><Page Width=\"200\" Height=\"100\"><Stroke>10,10 190,90 10,90</Stroke></Page>" +
				"<Attachments>" + attachments + "</Attachments><History /></PenDocument>");
			LDocumentRenderer renderer = new LDocumentRenderer();
			renderer.BuildImage(new LDocument(path));
			return renderer;
		}

		protected static LHistoryAction[] History(string path)
		{
			return new LDocument(path).History.Actions.ToArray();
		}

		/// <summary>The text of the stand-in's outbox item named so, or null when there is none.</summary>
		protected static string OutboxItem(string name)
		{
			string path = Path.Combine(LApplicationHandlers.Outbox, name);
			return File.Exists(path) ? File.ReadAllText(path) : null;
		}

		protected static void WaitFor(Func<bool> done)
		{
			for (int i = 0; i < 300 && !done(); i++)
				Thread.Sleep(100);
			Assert.True(done());
		}

		/// <summary>
		/// Runs action; every form that opens meanwhile is handed to handle (by default closed),
		/// and its caption is recorded.
		/// </summary>
		protected static List<string> WithForms(Action action, Action<Form> handle = null)
		{
			List<string> seen = new List<string>();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
				{
					if (!form.Visible)
						continue;
					seen.Add(form.Text);
					try
					{
						(handle ?? (f => f.Close()))(form);
					}
					catch (Exception e)
					{
						seen.Add(e.Message);
						form.Close();
					}
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
			return seen;
		}
	}
}
