/*
 * Converts try, catch (plain or with an expression attribute) and finally tags into C# blocks, one
 * tag per trimmed line. Each opening tag writes its keyword and brace at the current IndentTabs,
 * then increments the provider's shared TagIndent. Each closing tag decrements TagIndent first and
 * then writes the brace, so each pair aligns. The checks are independent ifs on the original
 * trimmed text, and their patterns are mutually exclusive, so at most one rewrites the line.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine.Tags
{
    public sealed class TryTag : ITagHandler
    {
        public void Process(TemplateEngineProvider manager, ref string line)
        {
            string text = line.Trim();

            Regex reg;

            if (text == manager.TagStart + "try>")
            {
                reg = new Regex(String.Format("(<{0}:try>)", manager.TagPrefix), manager.RegexOptions);
                // A line break goes before the try keyword, which separates the block from the
                // code generated before it.
                line = reg.Replace(text, String.Format("\r\n{0}\t\ttry\r\n{0}\t\t{{", manager.IndentTabs));
                manager.TagIndent += 1;
            }

            if (text == manager.TagEnd + "try>")
            {
                manager.TagIndent -= 1;
                reg = new Regex(String.Format("(</{0}:try>)", manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, String.Format("{0}\t\t}}",manager.IndentTabs));
            }

            if (text == manager.TagStart + "catch>")
            {
                reg = new Regex(String.Format("(<{0}:catch>)", manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, String.Format("{0}\t\tcatch\r\n{0}\t\t{{",manager.IndentTabs));
                manager.TagIndent += 1;
            }

            if (text.StartsWith(manager.TagStart + "catch expression=\""))
            {
                reg = new Regex(String.Format("(<{0}:catch expression=\"([^\\\"]+)\">)", manager.TagPrefix), manager.RegexOptions);
                // With expression="Exception ex" this yields catch (Exception ex) followed by an
                // opening brace at the same indentation.
                line = reg.Replace(text, String.Format("{0}\t\tcatch ({1})\r\n{0}\t\t{{",manager.IndentTabs,Global.GetAttributeValue("expression", text)));
                manager.TagIndent += 1;
            }

            if (text == manager.TagEnd + "catch>")
            {
                manager.TagIndent -= 1;
                reg = new Regex(String.Format("(</{0}:catch>)", manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, String.Format("{0}\t\t}}",manager.IndentTabs));
            }

            if(text==manager.TagStart+"finally>")
            {
                reg = new Regex(String.Format("(<{0}:finally>)", manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, String.Format("{0}\t\tfinally\r\n{0}\t\t{{",manager.IndentTabs));
                manager.TagIndent += 1;
            }

            if(text==manager.TagEnd+"finally>")
            {
                manager.TagIndent -= 1;
                reg = new Regex(String.Format("(</{0}:finally>)", manager.TagPrefix), manager.RegexOptions);
                // A line break follows the finally closing brace, which ends the whole try
                // statement.
                line = reg.Replace(text, String.Format("{0}\t\t}}\r\n", manager.IndentTabs));
            }
        }
    }
}
