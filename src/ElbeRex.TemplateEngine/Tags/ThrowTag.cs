/*
 * Turns a self-closing throw tag into a C# `throw expr;` statement at the current IndentTabs. The
 * expression comes from Global.GetAttributeValue; other lines pass through unchanged.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine.Tags
{
    /// <summary>
    /// 表示抛出异常标记处理。
    /// </summary>
    public sealed class ThrowTag : ITagHandler
    {
        /// <summary>
        /// 处理特定标记。
        /// </summary>
        /// <param name="manager"><see cref="TemplateEngineProvider"/> 要处理的文档。</param>
        /// <param name="line">要被分析处理的行文本。</param>
        public void Process(TemplateEngineProvider manager, ref string line)
        {
            string text = line.Trim();

            if (text.StartsWith(string.Format("{0}throw expression=\"", manager.TagStart)))
            {
                // Only a tag ending in ` />` matches. A line that starts like a throw tag but ends
                // otherwise is left as its trimmed text.
                Regex reg = new Regex(string.Format("(<{0}:throw expression=\"([^\\\"]+)\" />)", manager.TagPrefix), manager.RegexOptions);

                line = reg.Replace(text, string.Format("{0}\t\tthrow {1};", manager.IndentTabs, Global.GetAttributeValue("expression", text)));
            }
        }
    }
}
