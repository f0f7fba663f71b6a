/*
 * Recognizes the comment open tag, the open tag with autoremove and the close tag, and records the
 * comment state on the provider. Each matched tag line is blanked so that it emits nothing. The
 * three checks run independently against the trimmed line.
 */
using System;
namespace ElbeRex.TemplateEngine.Tags
{
    public class CommentTag : ITagHandler
    {
        public void Process(TemplateEngineProvider manager, ref string line)
        {
            string text = line.Trim();
            if (text == string.Format("{0}comment>", manager.TagStart))
            {
                // 将整个标记内的内容视为注释
                manager.TagKind = TemplateTagKind.Comment;
                manager.IsCommentary = true;
                line = string.Empty;
            }
            if (text.StartsWith(string.Format("{0}comment autoremove=\"", manager.TagStart)))
            {
                manager.TagKind = TemplateTagKind.Comment;
                manager.IsCommentary = true;
                // An autoremove value of "yes", "true" or "1" turns it on, and any other value
                // turns it off. The value is read from the untrimmed line.
                manager.AutoRemoveCommentary = Global.ToBoolean(Global.GetAttributeValue("autoremove", line));
                line = string.Empty;
            }
            if (text == string.Format("{0}comment>", manager.TagEnd))
            {
                line = string.Empty;
                manager.TagKind = TemplateTagKind.Comment;
                // Closing clears autoremove too, so a later block without the attribute starts
                // with it off.
                manager.IsCommentary = false;
                manager.AutoRemoveCommentary = false;
            }
        }
    }
}
