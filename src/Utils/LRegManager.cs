using System;
using Microsoft.Win32;

namespace Calbelia.Pen.Utils
{
	/// <summary>
	/// The pen software's values under HKEY_CURRENT_USER\Software\Calbelia\Pen, and the user's
	/// special folders.
	/// </summary>
	public sealed class LRegManager
	{
		/// <summary>The stored values; each name below is the value's name in the registry.</summary>
		public enum RegEnum
		{
			CALENDAR,
			TODOLIST,
			FirstLaunchDate,
			PageSetupDate
		}

		public enum RegOpEnum
		{
			Get,
			Set
		}

		public enum SpecialFolderPathEnum
		{
			MyDocuments,
			MyPictures
		}

		/// <summary>A value handed to GetSetValue and back.</summary>
		public class RegValue
		{
			public string sz = "";
		}

		private const string KeyPath = @"Software\Calbelia\Pen";
		private static readonly string[] s_valueNames = { "Calendar", "TodoList", "FirstLaunchDate", "PageSetupDate" };

		private LRegManager() {}

		/// <summary>
		/// Reads a DWORD value into value; a missing value leaves it as it is and, when create is
		/// true, is written with it.
		/// </summary>
		public static bool GetValue(RegEnum name, ref int value, bool create)
		{
			object read = Read(name, create, value, RegistryValueKind.DWord);
			if (read == null)
				return false;
			value = Convert.ToInt32(read);
			return true;
		}

		/// <summary>
		/// Reads a string value into value; a missing value leaves it as it is and, when create
		/// is true, is written with it.
		/// </summary>
		public static bool GetValue(RegEnum name, ref string value, bool create)
		{
			object read = Read(name, create, value, RegistryValueKind.String);
			if (read == null)
				return false;
			value = read.ToString();
			return true;
		}

		public static bool GetSetValue(RegEnum name, RegOpEnum op, ref RegValue value)
		{
			if (op == RegOpEnum.Set)
			{
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
				{
					key.SetValue(s_valueNames[(int)name], value.sz, RegistryValueKind.String);
				}
				return true;
			}
			return GetValue(name, ref value.sz, false);
		}

		public static string GetSpecialFolderPath(SpecialFolderPathEnum folder)
		{
			return Environment.GetFolderPath(folder == SpecialFolderPathEnum.MyPictures ?
				Environment.SpecialFolder.MyPictures : Environment.SpecialFolder.MyDocuments);
		}

		private static object Read(RegEnum name, bool create, object initial, RegistryValueKind kind)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
			{
				object read = key.GetValue(s_valueNames[(int)name]);
				if (read == null && create)
				{
					key.SetValue(s_valueNames[(int)name], initial, kind);
				}
				return read;
			}
		}
	}
}
