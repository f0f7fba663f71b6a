/*
 * Shared helpers for the engine: one regex option set, a version stamp taken from the assembly's
 * file version, an attribute reader for tag text and a lenient string-to-bool conversion. The
 * explicit static constructor runs before any member is used, so Version stays fixed for the
 * process.
 */
using System;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace ElbeRex.TemplateEngine
{
    public static class Global
    {
        internal static readonly Version Version;
        internal static readonly DateTime ProductDate;
        public static readonly RegexOptions RegexOptions;

        static Global()
        {
            RegexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline;

            //
            // 自动将版本号与程序集的文件版本相绑定
            //
            var assembly = Assembly.GetExecutingAssembly();
            // Fallback used when Location names no existing file, or when the file has no version
            // resource. Whichever string wins must parse as two to four dot-separated numbers for
            // new Version.
            string version = "2.0.0.0";
            string filename = assembly.Location;
            if (File.Exists(filename))
            {
                FileVersionInfo v = FileVersionInfo.GetVersionInfo(filename);
                if (!string.IsNullOrEmpty(v.FileVersion))
                    version = v.FileVersion;
            }

            Version = new Version(version);
            ProductDate = new DateTime(2009, 7, 14);
        }

        public static string GetAttributeValue(string attribute, string code)
        {
            // The leading space stops a name like expression from matching inside a longer name.
            // Only the first match counts, and when nothing matches, group 1 is empty and the
            // result is string.Empty.
            var result = Regex.Match(code, string.Format(" {0}=\"([^\\\"]+)\"", attribute), RegexOptions);
            string text = result.Groups[1].Value;

            if (!string.IsNullOrEmpty(text))
                text = text.Replace("''", "\"");
            else
                text = string.Empty;

            return text;
        }

        /// <summary>
        /// Case-insensitive true or yes, or exactly 1, gives true. Anything else, such as null, "
        /// true" with a space, or 0, gives false.
        /// </summary>
        public static bool ToBoolean(string str)
        {
            if (string.IsNullOrEmpty(str))
                return false;
            if (string.Compare(str, "true", true) == 0)
                return true;
            if (string.Compare(str, "yes", true) == 0)
                return true;
            if (str == "1")
                return true;

            return false;
        }
    }
}
