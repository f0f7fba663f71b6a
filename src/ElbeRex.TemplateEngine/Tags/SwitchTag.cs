/*
 * Converts switch, case and default tags into a C# switch statement. TagIndent rises by two over
 * the whole switch, and each label is built one step lower than the lines that follow it. Closing
 * case and default tags become empty lines, which _Process skips.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine.Tags
{
    /// <summary>
    /// 表示选择判断处理。
    /// </summary>
    public sealed class SwitchTag : ITagHandler
    {
        /// <summary>
        /// 处理特定标记。
        /// </summary>
        /// <param name="manager"><see cref="TemplateEngineProvider"/> 要处理的文档。</param>
        /// <param name="line">要被分析处理的行文本。</param>
        public void Process(TemplateEngineProvider manager, ref string line)
        {
            string text = line.Trim();

            Regex reg;

            if (text.StartsWith(string.Format("{0}switch expression=\"", manager.TagStart)))
            {
                reg = new Regex(string.Format("(<{0}:switch expression=\"([^\\\"]+)\">)", manager.TagPrefix), manager.RegexOptions);

                line = reg.Replace(text, string.Format("\r\n{0}\t\tswitch ({1})\r\n{0}\t\t{{", manager.IndentTabs, Global.GetAttributeValue("expression", text)));
                // IndentTabs is read before TagIndent rises, so switch and its brace sit at the
                // outer level n. Afterwards TagIndent is n+2: one step for the braces and one for
                // the case bodies.
                manager.TagIndent += 2;
            }

            if (text.StartsWith(string.Format("{0}case expression=\"", manager.TagStart)))
            {
                // Dropping to n+1 for the label and raising back to n+2 afterwards puts `case x:`
                // between the switch brace and the statements under it.
                manager.TagIndent -= 1;

                reg = new Regex(string.Format("(<{0}:case expression=\"([^\\\"]+)\">)", manager.TagPrefix), manager.RegexOptions);

                line = reg.Replace(text, string.Format("{0}\t\tcase {1}:", manager.IndentTabs, Global.GetAttributeValue("expression", text)));
                manager.TagIndent += 1;
            }

            if (text == string.Format("{0}case>", manager.TagEnd))
            {
                reg = new Regex(string.Format("(</{0}:case>)", manager.TagPrefix), manager.RegexOptions);
                // Closing case tags produce nothing. Any break must come from the template's own
                // code.
                line = reg.Replace(text, string.Empty);
            }

            if (text == string.Format("{0}default>", manager.TagStart))
            {
                // Same step down and back up as for case, so `default:` lines up with the case
                // labels.
                manager.TagIndent -= 1;

                reg = new Regex(string.Format("(<{0}:default>)", manager.TagPrefix), manager.RegexOptions);

                line = reg.Replace(text, string.Format("{0}\t\tdefault:", manager.IndentTabs));
                manager.TagIndent += 1;
            }

            if (text == string.Format("{0}default>", manager.TagEnd))
            {
                reg = new Regex(string.Format("(</{0}:default>)", manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, string.Empty);
            }

            if (text == string.Format("{0}switch>", manager.TagEnd))
            {
                // Returns TagIndent to n before building the brace, so it lines up with the switch
                // line.
                manager.TagIndent -= 2;

                reg = new Regex(string.Format("(</{0}:switch>)", manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, string.Format("{0}\t\t}}\r\n", manager.IndentTabs));
            }
        }
    }
}
