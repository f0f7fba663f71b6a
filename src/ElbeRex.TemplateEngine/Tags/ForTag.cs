/*
 * Rewrites a for open tag into a C# for header with an opening brace, and its close tag into a
 * closing brace, raising and lowering the provider's TagIndent.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine.Tags
{
    public sealed class ForTag : ITagHandler
    {
        public void Process(TemplateEngineProvider manager, ref string line)
        {
            string text = line.Trim();
            if (text.StartsWith(string.Format("{0}for expression=\"", manager.TagStart)))
            {
                Regex r = new Regex(string.Format("(<{0}:for expression=\"([^\\\"]+)\">)", manager.TagPrefix), manager.RegexOptions);
                // With TagPrefix p, <p:for expression="int i = 0; i < n; i++"> yields for (int i =
                // 0; i < n; i++) on its own line, then a brace line. TagIndent rises only after
                // this text is built.
                line = r.Replace(text, string.Format("\r\n{0}\t\tfor ({1})\r\n{0}\t\t{{", manager.IndentTabs, Global.GetAttributeValue("expression", text)));
                manager.TagIndent += 1;
            }
            if (text == string.Format("{0}for>", manager.TagEnd))
            {
                // Lowered before formatting, so the closing brace matches its opening's TagIndent.
                manager.TagIndent -= 1;
                Regex r = new Regex(string.Format("(</{0}:for>)", manager.TagPrefix), manager.RegexOptions);
                line = r.Replace(text, string.Format("{0}\t\t}}\r\n", manager.IndentTabs));
            }
        }
    }
}
