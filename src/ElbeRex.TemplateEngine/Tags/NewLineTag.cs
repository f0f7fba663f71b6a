/*
 * Marks a line that is exactly the self-closing newline tag as TemplateTagKind.NewLine, so
 * _Process writes a blank line instead of the tag text.
 */
using System;

namespace ElbeRex.TemplateEngine.Tags
{
    /// <summary>
    /// 表示模板代码行换行标记处理。
    /// </summary>
    public class NewLineTag : ITagHandler
    {
        /// <summary>
        /// 处理特定标记。
        /// </summary>
        /// <param name="manager"><see cref="TemplateEngineProvider"/> 要处理的文档。</param>
        /// <param name="line">要被分析处理的行文本。</param>
        public void Process(TemplateEngineProvider manager, ref string line)
        {
            string text = line.Trim();
            string tag = string.Format("{0}newline />", manager.TagStart);

            // The line text is left as it is; only TagKind changes.
            if (text == tag)
                manager.TagKind = TemplateTagKind.NewLine;
        }
    }
}
