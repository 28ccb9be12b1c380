using System;
using System.IO;
using System.Drawing;
using System.Xml.Linq;
using System.Globalization;
using System.Collections.Generic;
using Calbelia.Pen.Utils;

namespace Calbelia.Pen.Document
{
	/// <summary>
	/// A handwritten page in its .pen file: plain XML holding the editable tags, the ink strokes
	/// of the page, the attached files and the history of the actions run on it.
	/// </summary>
	public class LDocument
	{
		private string m_FileName;
		private LEditableTags m_Tags = new LEditableTags();
		private LHistory m_History = new LHistory();
		private List<string> m_Attachments = new List<string>();
		private List<PointF[]> m_Strokes = new List<PointF[]>();
		private SizeF m_PageSize = new SizeF(600, 800);

		/// <summary>
		/// Reads the page from its .pen file.
		/// </summary>
		public LDocument(string path)
		{
			m_FileName = System.IO.Path.GetFullPath(path);
			XElement root = XElement.Load(m_FileName);

			XElement tags = root.Element("Tags") ?? new XElement("Tags");
			m_Tags.To = (string)tags.Element("To") ?? "";
			m_Tags.Subject = (string)tags.Element("Subject") ?? "";
			m_Tags.Activity = (RuleConst.ActivityEnum)Enum.Parse(typeof(RuleConst.ActivityEnum),
				(string)tags.Element("Activity") ?? "NotSet");
			m_Tags.Done = (bool?)tags.Element("Done") ?? false;

			XElement page = root.Element("Page") ?? new XElement("Page");
			m_PageSize = new SizeF((float?)page.Attribute("Width") ?? m_PageSize.Width,
				(float?)page.Attribute("Height") ?? m_PageSize.Height);
			foreach (XElement stroke in page.Elements("Stroke"))
			{
				List<PointF> points = new List<PointF>();
				foreach (string point in stroke.Value.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] xy = point.Split(',');
					points.Add(new PointF(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
				}
				m_Strokes.Add(points.ToArray());
			}

			foreach (XElement file in root.Elements("Attachments").Elements("File"))
				m_Attachments.Add(file.Value);

			foreach (XElement action in root.Elements("History").Elements("Action"))
			{
				m_History.Actions.Add((DateTime)action.Attribute("Date"),
					(RuleConst.ActionEnum)Enum.Parse(typeof(RuleConst.ActionEnum), (string)action.Attribute("Type")),
					(RuleConst.ActionStatusEnum)Enum.Parse(typeof(RuleConst.ActionStatusEnum), (string)action.Attribute("Status")),
					(bool)action.Attribute("Auto"));
			}
		}

		/// <summary>The full path of the .pen file the page was read from.</summary>
		public string FileName
		{
			get { return m_FileName; }
		}

		public LEditableTags EditableEmbeddedTags
		{
			get { return m_Tags; }
		}

		public LHistory History
		{
			get { return m_History; }
		}

		/// <summary>The attached files, as full paths (stored relative to the page's folder).</summary>
		public string[] AttachedFileList
		{
			get
			{
				string folder = System.IO.Path.GetDirectoryName(m_FileName);
				return m_Attachments.ConvertAll(file => System.IO.Path.GetFullPath(System.IO.Path.Combine(folder, file))).ToArray();
			}
		}

		/// <summary>The ink strokes of the page, each a list of points in page units.</summary>
		public List<PointF[]> Strokes
		{
			get { return m_Strokes; }
		}

		public SizeF PageSize
		{
			get { return m_PageSize; }
		}

		/// <summary>Writes the page back to its own file.</summary>
		public void Save()
		{
			Save(m_FileName);
		}

		/// <summary>Writes a copy of the page to path; the document keeps its FileName.</summary>
		public void Save(string path)
		{
			XElement page = new XElement("Page",
				new XAttribute("Width", m_PageSize.Width), new XAttribute("Height", m_PageSize.Height));
			foreach (PointF[] stroke in m_Strokes)
			{
				page.Add(new XElement("Stroke", string.Join(" ", Array.ConvertAll(stroke,
					p => string.Format(CultureInfo.InvariantCulture, "{0},{1}", p.X, p.Y)))));
			}

			XElement history = new XElement("History");
			foreach (LHistoryAction action in m_History.Actions)
			{
				history.Add(new XElement("Action", new XAttribute("Date", action.Date),
					new XAttribute("Type", action.Action), new XAttribute("Status", action.Status),
					new XAttribute("Auto", action.IsAuto)));
			}

			new XElement("PenDocument",
				new XElement("Tags",
					new XElement("To", m_Tags.To),
					new XElement("Subject", m_Tags.Subject),
					new XElement("Activity", m_Tags.Activity),
					new XElement("Done", m_Tags.Done)),
				page,
				new XElement("Attachments", m_Attachments.ConvertAll(file => new XElement("File", file))),
				history).Save(path);
		}
	}

	/// <summary>The tags of a page that the user and the rules may change.</summary>
	public class LEditableTags
	{
		public string To = "";
		public string Subject = "";
		public RuleConst.ActivityEnum Activity = RuleConst.ActivityEnum.NotSet;
		public bool Done;
	}

	/// <summary>The actions run on a page, oldest first.</summary>
	public class LHistory
	{
		private LHistoryActionList m_Actions = new LHistoryActionList();

		public LHistoryActionList Actions
		{
			get { return m_Actions; }
		}
	}

	public class LHistoryActionList : List<LHistoryAction>
	{
		public void Add(DateTime date, RuleConst.ActionEnum action, RuleConst.ActionStatusEnum status, bool isAuto)
		{
			LHistoryAction entry = new LHistoryAction();
			entry.Date = date;
			entry.Action = action;
			entry.Status = status;
			entry.IsAuto = isAuto;
			Add(entry);
		}
	}

	/// <summary>One action run on a page; IsAuto is false when the user asked for it.</summary>
	public class LHistoryAction
	{
		public DateTime Date;
		public RuleConst.ActionEnum Action;
		public RuleConst.ActionStatusEnum Status;
		public bool IsAuto;
	}
}
