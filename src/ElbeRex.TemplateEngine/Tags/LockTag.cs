/*
 * Turns a lock start tag into `lock (expr)` plus an opening brace, and its end tag into the
 * closing brace. TagIndent is raised in between, so lines generated inside the block can be
 * indented one step deeper.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine.Tags
{
    /// <summary>
    /// 表示互斥锁标记处理。
    /// </summary>
    public sealed class LockTag : ITagHandler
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

            if (text.StartsWith(string.Format("{0}lock expression=\"", manager.TagStart)))
            {
                reg = new Regex(string.Format("(<{0}:lock expression=\"([^\\\"]+)\">)", manager.TagPrefix), manager.RegexOptions);

                // IndentTabs is read before TagIndent rises, so the lock line sits at the outer
                // level. The embedded CRLFs make _Process write a blank line, the lock line and
                // the brace.
                line = reg.Replace(text, string.Format("\r\n{0}\t\tlock ({1})\r\n{0}\t\t{{", manager.IndentTabs, Global.GetAttributeValue("expression", text)));
                manager.TagIndent += 1;
            }

            if (text == string.Format("{0}lock>", manager.TagEnd))
            {
                // TagIndent falls before IndentTabs is read, so the closing brace lines up with
                // its lock statement.
                manager.TagIndent -= 1;

                reg = new Regex(string.Format("(</{0}:lock>)", manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, string.Format("{0}\t\t}}\r\n", manager.IndentTabs));
            }
        }
    }
}
