// Part of the stand-in for Unity's master server: the line format that the engine's master client
// (MasterClient.cs) and the master server stand-in (stubs/Services, which compiles this file too)
// speak: tab-separated fields, with backslash, tab and line breaks escaped.
using System.Text;

namespace UnityEngine.StandIn
{
	internal static class MasterLine
	{
		public static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		/// <summary>The fields of a line, unescaped.</summary>
		public static string[] Fields(string line)
		{
			string[] f = line.Split('\t');
			for (int i = 0; i < f.Length; i++) f[i] = Unescape(f[i]);
			return f;
		}

		private static string Unescape(string s)
		{
			if (s.IndexOf('\\') < 0) return s;
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length)
				{
					b.Append(s[i]);
					continue;
				}
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
	}
}
