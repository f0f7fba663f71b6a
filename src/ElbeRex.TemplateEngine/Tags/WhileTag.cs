/*
 * Turns a while start tag into `while (expr)` plus an opening brace, and its end tag into the
 * closing brace. TagIndent is raised by one between the two, so lines inside the loop can be
 * indented one step deeper.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine.Tags
{
    /// <summary>
    /// 表示条件循环标记处理。
    /// </summary>
    public sealed class WhileTag : ITagHandler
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

            if (text.StartsWith(string.Format("{0}while expression=\"", manager.TagStart)))
            {
                reg = new Regex(string.Format("(<{0}:while expression=\"([^\\\"]+)\">)", manager.TagPrefix), manager.RegexOptions);

                // IndentTabs is read before the increment, and the CRLFs split the output into a
                // blank line, the while line and the brace.
                line = reg.Replace(text, string.Format("\r\n{0}\t\twhile ({1})\r\n{0}\t\t{{", manager.IndentTabs, Global.GetAttributeValue("expression", text)));
                manager.TagIndent += 1;
            }

            if (text == string.Format("{0}while>", manager.TagEnd))
            {
                // Lowering TagIndent first makes the closing brace line up with its while
                // statement.
                manager.TagIndent -= 1;

                reg = new Regex(string.Format("(</{0}:while>)", manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, string.Format("{0}\t\t}}\r\n", manager.IndentTabs));
            }
        }
    }
}
