/*
 * Turns if, elseif, else and closing if tags into a C# if / else if / else chain. Each branch tag
 * closes the previous brace and opens a new one. TagIndent rises at the if, falls at the closing
 * tag, and falls then rises at each branch tag, so a complete chain leaves it where it started.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine.Tags
{
    public sealed class IfTag : ITagHandler
    {
        public void Process(TemplateEngineProvider manager, ref string line)
        {
            string text = line.Trim();

            if (text.StartsWith(string.Format("{0}if expression=\"", manager.TagStart)))
            {
                Regex r = new Regex(string.Format("(<{0}:if expression=\"([^\\\"]+)\">)", manager.TagPrefix), manager.RegexOptions);
                // Only the first expression attribute on the line supplies the condition, as in
                // <p:if expression="x > 0"> giving if (x > 0).
                line = r.Replace(text, string.Format("\r\n{0}\t\tif ({1})\r\n{0}\t\t{{", manager.IndentTabs, Global.GetAttributeValue("expression", text)));
                manager.TagIndent += 1;
            }
            if (text.StartsWith(string.Format("{0}elseif expression=\"", manager.TagStart)))
            {
                // elseif is self-closing. Lowering first lets the previous branch's closing brace
                // and the new opening brace share the outer TagIndent, and raising again
                // afterwards leaves the net change at zero.
                manager.TagIndent -= 1;
                Regex r = new Regex(string.Format("(<{0}:elseif expression=\"([^\\\"]+)\" />)", manager.TagPrefix), manager.RegexOptions);
                line = r.Replace(text, string.Format("{0}\t\t}}\r\n{0}\t\telse if ({1})\r\n{0}\t\t{{", manager.IndentTabs, Global.GetAttributeValue("expression", text)));
                manager.TagIndent += 1;
            }
            if (text == string.Format("{0}else />", manager.TagStart))
            {
                manager.TagIndent -= 1;
                Regex r = new Regex(string.Format("(<{0}:else />)", manager.TagPrefix), manager.RegexOptions);
                // With TagPrefix p, <p:else /> yields a closing brace, else and an opening brace
                // on three lines at one indent.
                line = r.Replace(text, string.Format("{0}\t\t}}\r\n{0}\t\telse\r\n{0}\t\t{{", manager.IndentTabs));
                manager.TagIndent += 1;
            }
            if (text == string.Format("{0}if>", manager.TagEnd))
            {
                // Lowered before formatting, so the final brace matches the TagIndent of the
                // opening if.
                manager.TagIndent -= 1;
                Regex r = new Regex(string.Format("(</{0}:if>)", manager.TagPrefix), manager.RegexOptions);
                line = r.Replace(text, string.Format("{0}\t\t}}\r\n", manager.IndentTabs));
            }
        }
    }
}
