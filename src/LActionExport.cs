using System.IO;

using Calbelia.Pen.Utils;
using Calbelia.Pen.DocumentRenderer;
using Calbelia.Pen.Document;

namespace Calbelia.Pen.RuleManager
{
	/// <summary>
	/// Base class for export action classes
	/// </summary>
	public abstract class LActionExport : LAction
	{
		////////////
		// properties

		/// <summary>
		/// Path for storing the document 
		/// </summary>
		public string Path 
		{
			get { return m_Path; }
			set { m_Path = value; }
		}

		protected LActionExport( bool active, string path, RuleConst.ActionEnum actionType ) : base( active, actionType )
		{
			// Order 1 runs exports after content edits (0), so exported files carry the updated
			// title and recipient, and before open actions (2).
			m_ExecutionOrder = 1;
			m_Path = path;
		}

		/// <summary>
		/// Returns false instead of throwing when the directory cannot be created, and callers turn
		/// that into Nok. DirectoryInfo.Create does nothing if the directory already exists.
		/// </summary>
		protected bool CreatePath()
		{
			// False is kept when Path is null, empty or invalid, because the constructor or Create
			// throws.
			bool created = false;
			try
			{
				DirectoryInfo dirInfo = new DirectoryInfo(Path);
				dirInfo.Create();
				created = true;
			}
			catch {}
			return created;
		}

		/// <summary>
		/// Path for storage
		/// </summary>
		protected string m_Path;

	}
}
