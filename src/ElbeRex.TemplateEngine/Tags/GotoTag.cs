/*
 * Rewrites self-closing goto tags into C# goto statements. The target is either a named label or a
 * switch case, taken from the label or case attribute.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine.Tags
{
    public sealed class GotoTag : ITagHandler
    {
        public void Process(TemplateEngineProvider manager, ref string line)
        {
            string text = line.Trim();

            Regex reg;
            if (text.StartsWith(manager.TagStart + "goto label=\""))
            {
                reg = new Regex(String.Format("(<{0}:goto label=\"([^\\\"]+)\" />)", manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, String.Format("{0}\t\tgoto {1};",manager.IndentTabs,Global.GetAttributeValue("label", text)));
            }

            if (text.StartsWith(manager.TagStart + "goto case=\""))
            {
                // Both checks test the same trimmed text, so a line can match at most one prefix.
                // For example, case="2" yields goto case 2;.
                reg = new Regex(String.Format("(<{0}:goto case=\"([^\\\"]+)\" />)", manager.TagPrefix), manager.RegexOptions);
                line = reg.Replace(text, String.Format("{0}\t\tgoto case {1};",manager.IndentTabs,Global.GetAttributeValue("case", text)));
            }
        }
    }
}
