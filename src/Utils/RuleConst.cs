using System;
using System.IO;

namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// Values the rule manager stores and compares: actions, activities, matching modes, and the
	/// places of the rules files.
	/// </summary>
	public sealed class RuleConst
	{
		/// <summary>
		/// One value for each action; the older names stand beside the newer ones as aliases, so
		/// an action saved under one name is read back under the others.
		/// </summary>
		public enum ActionEnum : uint
		{
			Undefined = 0,
			MODIFY_ICR_TO = 1, ModifyTo = 1,
			MODIFY_ICR_TITLE = 2, ModifyTitle = 2,
			OPEN_MAIL = 3, OpenAsEmail = 3, OpenEmail = 3,
			OPEN_NOTE = 4, OpenAsNote = 4, OpenNote = 4,
			OPEN_TODO = 5, OpenAsToDo = 5, OpenToDo = 5,
			OPEN_CALENDAR = 6, OpenAsCalendarEntry = 6, OpenCalendar = 6,
			OPEN_POSTIT = 7, OpenAsPostIt = 7, OpenPostIt = 7,
			EXPORT_JPEG = 8, SaveAsJpeg = 8, ExportJpeg = 8,
			EXPORT_EMF = 9, SaveAsEMF = 9, ExportEmf = 9,
			EXPORT_RENAME = 10, SaveAsRename = 10, ExportAnnotations = 10,
			EXPORT_NOTE = 11, SaveAsNote = 11, ExportNote = 11,
			SaveAsGif = 12,
			SaveAsPng = 13,
			SaveAsTiff = 14,
			SaveAsBmp = 15
		}

		/// <summary>
		/// The activity a page was written for; NotSet and All are the rule-side values.
		/// </summary>
		public enum ActivityEnum : uint
		{
			NotSet = 0,
			All = 1,
			Email = 2,
			Project = 3,
			Sketch = 4
		}

		public enum MatchingEnum : uint
		{
			StringContains = 0,
			StringDoesNotContain = 1,
			StartsWith = 2,
			EndsWith = 3,
			IsEqualTo = 4,
			IsNot = 5,
			IsEmpty = 6,
			IsNotEmpty = 7,
			Before = 8,
			After = 9
		}

		public enum ActionStatusEnum
		{
			Ok = 0
		}

		public enum OutlookVersionEnum : uint
		{
			V97 = 8,
			V2000 = 9,
			V2002 = 10
		}

		private RuleConst() {}

		/// <summary>The user's copy of the rules schema.</summary>
		public static string RulesXmlSchemaFilePath
		{
			get { return Path.Combine(UserRulesFolder, "Rules.config"); }
		}

		/// <summary>The user's copy of the rules.</summary>
		public static string RulesXmlFilePath
		{
			get { return Path.Combine(UserRulesFolder, "Rules.xml"); }
		}

		/// <summary>The application copy of the rules schema, in custom/init beside the library.</summary>
		public static string SourceRulesXmlSchemaFilePath
		{
			get { return Path.Combine(SourceRulesFolder, "Rules.config"); }
		}

		/// <summary>The application copy of the rules, in custom/init beside the library.</summary>
		public static string SourceRulesXmlFilePath
		{
			get { return Path.Combine(SourceRulesFolder, "Rules.xml"); }
		}

		private static string UserRulesFolder
		{
			get
			{
				return Path.Combine(Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calbelia"), "Pen");
			}
		}

		private static string SourceRulesFolder
		{
			get { return Path.Combine(Path.Combine(AppHelper.LibraryFolder, "custom"), "init"); }
		}
	}
}
