/*
 * Translates a do opening tag, and a closing tag with a while attribute, into a C# do block and
 * its while condition. It raises the provider's shared TagIndent on open and lowers it on close.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine.Tags
{
    public sealed class DoTag : ITagHandler
    {
        public void Process(TemplateEngineProvider manager, ref string line)
        {
            string text = line.Trim();

            Regex reg;

            if (text == manager.TagStart + "do>")
            {
                reg = new Regex(String.Format("(<{0}:do>)",manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, String.Format("\r\n{0}\t\tdo\r\n{0}\t\t{{",manager.IndentTabs));
                manager.TagIndent += 1;
            }

            if (text.StartsWith(manager.TagEnd + "do while=\""))
            {
                // TagIndent is lowered before IndentTabs is read, so the closing brace lines up
                // with the do line.
                manager.TagIndent -= 1;
                reg = new Regex(String.Format("(</{0}:do while=\"([^\\\"]+)\">)",manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, String.Format("{0}\t\t}}\r\n{0}\t\twhile ({1});\r\n",manager.IndentTabs,Global.GetAttributeValue("while", text)));
            }
        }
    }
}
