/*
 * Turns a trimmed line that is exactly the self-closing continue tag into a C# `continue;`
 * statement at the current IndentTabs; every other line is left untouched.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine.Tags
{
    /// <summary>
    /// 表示当前循环有效标记处理。
    /// </summary>
    public sealed class ContinueTag : ITagHandler
    {
        /// <summary>
        /// 处理特定标记。
        /// </summary>
        /// <param name="manager"><see cref="TemplateEngineProvider"/> 要处理的文档。</param>
        /// <param name="line">要被分析处理的行文本。</param>
        public void Process(TemplateEngineProvider manager, ref string line)
        {
            string text = line.Trim();

            // The whole trimmed line must equal TagStart plus `continue />`, compared ignoring
            // case.
            if (string.Compare(text, string.Format("{0}continue />", manager.TagStart), true) == 0)
            {
                Regex reg = new Regex(string.Format("(<{0}:continue />)", manager.TagPrefix), manager.RegexOptions);
                // The result replaces the trimmed text, so any leading whitespace of the original
                // line is dropped.
                line = reg.Replace(text, string.Format("{0}\t\tcontinue;", manager.IndentTabs));
            }
        }
    }
}
