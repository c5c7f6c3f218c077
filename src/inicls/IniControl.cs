using System;
using System.IO;
using System.Text;

namespace inicls
{
    public class IniControl
    {
        /// <summary>
        /// Reads a UTF-8 INI file as GetPrivateProfileString does: the value of key in [section], names
        /// matched without regard to case, trimmed; "" when the file, the section or the key is missing.
        /// </summary>
        public static string getIni(string file, string section, string key)
        {
            if (!File.Exists(file)) { return ""; }
            bool insection = false;
            foreach (string raw in File.ReadAllLines(file, Encoding.UTF8))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    insection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int eq = line.IndexOf('=');
                if (insection && eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(eq + 1).Trim();
                }
            }
            return "";
        }
    }
}
