using System;
using System.Threading;
using System.Resources;
using System.Globalization;

namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// The string tables of the pen software, one for each part of its user interface.
	/// </summary>
	public enum UIPackage
	{
		CalbeliaActions,
		RuleManager,
		RuleManagerForm,
		Backstage,
		Config
	}

	/// <summary>
	/// Reads the user interface strings from the string table of each UIPackage.
	/// </summary>
	public sealed class LResManager
	{
		private static readonly ResourceManager[] s_managers =
			new ResourceManager[Enum.GetValues(typeof(UIPackage)).Length];

		private LResManager() {}

		/// <summary>
		/// The culture of stored values (dates in the registry), the same on every machine.
		/// </summary>
		public static IFormatProvider InternalFormat
		{
			get { return CultureInfo.InvariantCulture; }
		}

		/// <summary>
		/// Makes the user's culture the one that the string tables are read in.
		/// </summary>
		public static void SetCurrentCulture()
		{
			Thread.CurrentThread.CurrentUICulture = CultureInfo.CurrentCulture;
		}

		public static string GetString(UIPackage package, string key)
		{
			lock (s_managers)
			{
				if (s_managers[(int)package] == null)
				{
					s_managers[(int)package] = new ResourceManager(
						"Calbelia.Pen.Utils." + package, typeof(LResManager).Assembly);
				}
				return s_managers[(int)package].GetString(key);
			}
		}
	}
}
