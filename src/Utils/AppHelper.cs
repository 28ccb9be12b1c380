using System;
using System.IO;
using System.Diagnostics;

namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// Starts the pen's other programs, which are installed beside this library.
	/// </summary>
	public sealed class AppHelper
	{
		private AppHelper() {}

		/// <summary>The folder this library is installed in, also when the host shadow-copies it.</summary>
		internal static string LibraryFolder
		{
			get { return Path.GetDirectoryName(new Uri(typeof(AppHelper).Assembly.CodeBase).LocalPath); }
		}

		public static void LaunchApp(string exe, string args)
		{
			Process.Start(Path.Combine(LibraryFolder, exe), args);
		}
	}
}
