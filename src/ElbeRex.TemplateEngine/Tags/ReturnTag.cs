/*
 * Translates the bare return tag into return; and the return tag with an expression into return
 * followed by that expression. TagIndent is left untouched, since neither form opens a block.
 */
using System;
using System.Text.RegularExpressions;
namespace ElbeRex.TemplateEngine.Tags
{
    public sealed class ReturnTag : ITagHandler
    {
        public void Process(TemplateEngineProvider manager, ref string line)
        {
            string text = line.Trim();

            if (text == string.Format("{0}return />", manager.TagStart))
            {
                Regex r = new Regex(string.Format("(<{0}:return />)", manager.TagPrefix), manager.RegexOptions);
                // Unlike the block tags, neither output ends with a line break.
                line = r.Replace(text, string.Format("{0}\t\treturn;", manager.IndentTabs));
            }
            if (text.StartsWith(string.Format("{0}return expression=\"", manager.TagStart)))
            {
                Regex r = new Regex(string.Format("(<{0}:return expression=\"([^\\\"]+)\" />)", manager.TagPrefix), manager.RegexOptions);
                // With TagPrefix p, <p:return expression="x" /> becomes IndentTabs, two tabs and
                // return x;. The self-closing " />" must be present for the regex to match.
                line = r.Replace(text, string.Format("{0}\t\treturn {1};", manager.IndentTabs, Global.GetAttributeValue("expression", text)));
            }
        }
    }
}
