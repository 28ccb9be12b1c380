// Stand-in for LAPCP.exe, the pen's control panel, which cannot run here: it appends the page
// it was asked to open (its arguments) to LAPCP.log beside itself.
using System;
using System.IO;

namespace Calbelia.Pen.LAPCP
{
	static class Program
	{
		static void Main(string[] args)
		{
			string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LAPCP.log");
			File.AppendAllText(log, string.Join(" ", args) + Environment.NewLine);
		}
	}
}
