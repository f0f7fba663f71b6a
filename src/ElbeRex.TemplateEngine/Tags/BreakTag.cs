/*
 * Turns a line holding only a self-closing break tag into an indented C# break statement. Any
 * other line is left unchanged.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine.Tags
{
    public sealed class BreakTag : ITagHandler
    {
        public void Process(TemplateEngineProvider manager, ref string line)
        {
            string text = line.Trim();

            // The match ignores case and surrounding whitespace.
            if (string.Compare(text, manager.TagStart + "break />", true) == 0)
            {
                Regex reg = new Regex(String.Format("(<{0}:break />)",manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, String.Format("{0}\t\tbreak;",manager.IndentTabs));
            }
        }
    }
}
