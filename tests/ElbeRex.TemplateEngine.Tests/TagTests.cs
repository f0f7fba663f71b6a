/*
 * Checks how control tags turn into C# statements inside the generated document method. Each
 * InlineData row is a template whose lines are separated by |, along with the code expected right
 * after the builder declaration and right before the "Published at" comment line that follows the
 * body. Other tests cover indentation of nested blocks, the newline tag, and the TagHandlers table
 * that callers extend with their own ITagHandler.
 */
using System;
using Xunit;

namespace ElbeRex.TemplateEngine.Tests
{
    public class TagTests
    {
        /// <summary>
        /// The rows show several rules. elseif and else are self-closing and close the branch
        /// before them. The do condition sits on the closing tag. goto takes either case or label.
        /// Doubled single quotes in an expression become a double quote. catch may omit its
        /// expression. A comment block turns every inner line, tags included, into a // comment
        /// without translating it. autoremove="true" drops the block entirely.
        /// </summary>
        [Theory]
        [InlineData("<mte:if expression=\"a > 1\">|<p>a</p>|<mte:elseif expression=\"a == 1\" />|<p>b</p>|<mte:else />|<p>c</p>|</mte:if>",
            "if (a > 1)\n{\ndocument.AppendLine(\"<p>a</p>\");\n}\nelse if (a == 1)\n{\ndocument.AppendLine(\"<p>b</p>\");\n}\nelse\n{\ndocument.AppendLine(\"<p>c</p>\");\n}")]
        [InlineData("<mte:for expression=\"int i = 0; i < 3; i++\">|<mte:continue />|</mte:for>", "for (int i = 0; i < 3; i++)\n{\ncontinue;\n}")]
        [InlineData("<mte:foreach expression=\"var x in items\">|<mte:break />|</mte:foreach>", "foreach (var x in items)\n{\nbreak;\n}")]
        [InlineData("<mte:while expression=\"n > 0\">|<mte:var expression=\"n--;\" />|</mte:while>", "while (n > 0)\n{\nn--;\n}")]
        [InlineData("<mte:do>|<p>d</p>|</mte:do while=\"n < 9\">", "do\n{\ndocument.AppendLine(\"<p>d</p>\");\n}\nwhile (n < 9);")]
        [InlineData("<mte:switch expression=\"n\">|<mte:case expression=\"1\">|<mte:goto case=\"2\" />|</mte:case>|<mte:default>|<mte:goto label=\"end\" />|</mte:default>|</mte:switch>",
            "switch (n)\n{\ncase 1:\ngoto case 2;\ndefault:\ngoto end;\n}")]
        [InlineData("<mte:try>|<mte:throw expression=\"new System.Exception(''boom'')\" />|</mte:try>|<mte:catch expression=\"Exception ex\">|<mte:return expression=\"ex.Message\" />|</mte:catch>|<mte:catch>|<mte:return />|</mte:catch>|<mte:finally>|<p>f</p>|</mte:finally>",
            "try\n{\nthrow new System.Exception(\"boom\");\n}\ncatch (Exception ex)\n{\nreturn ex.Message;\n}\ncatch\n{\nreturn;\n}\nfinally\n{\ndocument.AppendLine(\"<p>f</p>\");\n}")]
        [InlineData("<mte:using expression=\"var r = Open()\">|<mte:lock expression=\"r\">|<p>u</p>|</mte:lock>|</mte:using>",
            "using (var r = Open())\n{\nlock (r)\n{\ndocument.AppendLine(\"<p>u</p>\");\n}\n}")]
        [InlineData("<p>a</p>|<mte:comment>|<p>note</p>|<mte:if expression=\"x\">|</mte:comment>|<p>b</p>",
            "document.AppendLine(\"<p>a</p>\");\n// <p>note</p>\n// <mte:if expression=\"x\">\ndocument.AppendLine(\"<p>b</p>\");")]
        [InlineData("<p>a</p>|<mte:comment autoremove=\"true\">|<p>note</p>|</mte:comment>|<p>b</p>", "document.AppendLine(\"<p>a</p>\");\ndocument.AppendLine(\"<p>b</p>\");")]
        public void ControlTagsBecomeCSharp(string template, string expected)
        {
            using (var folder = new TemplateFolder())
            {
                string code = TemplateFolder.Code(folder.Page(template.Split('|')));

                // The expected code is anchored between the builder line and the "Published at"
                // line, so nothing else may be emitted around it.
                Assert.Contains("StringBuilder document = new StringBuilder();\n" + expected + "\ndocument.AppendLine(\"<!-- Published at ", code);
            }
        }

        [Fact]
        public void NestedTagsAreIndentedAndNewLineGivesAnEmptyLine()
        {
            using (var folder = new TemplateFolder())
            {
                // The raw page is kept here, with only CRLF normalised to \n, so the tabs can be
                // checked. Body code starts at two tabs, each nested block adds one, and a case
                // body sits one deeper than its case label.
                string page = folder.Page(
                    "<mte:if expression=\"a\">",
                    "<mte:switch expression=\"n\">",
                    "<mte:case expression=\"1\">",
                    "<p>x</p>",
                    "<mte:newline />",
                    "<mte:break />",
                    "</mte:case>",
                    "</mte:switch>",
                    "</mte:if>").Replace("\r\n", "\n");

                // The blank line between the AppendLine and break comes from mte:newline. The
                // closing case tag emits no brace.
                Assert.Contains("\t\tif (a)\n\t\t{\n\n\t\t\tswitch (n)\n\t\t\t{\n\t\t\t\tcase 1:\n"
                    + "\t\t\t\t\tdocument.AppendLine(\"<p>x</p>\");\n\n\t\t\t\t\tbreak;\n\t\t\t}\n\n\t\t}\n", page);
            }
        }

        /// <summary>
        /// The line is received by ref and replaced only when its trimmed text is TagStart plus
        /// "hello /&gt;". Because the match is built from TagStart, it follows the engine's prefix.
        /// IndentTabs plus two tabs places the output at body depth.
        /// </summary>
        private sealed class HelloTag : ITagHandler
        {
            public void Process(TemplateEngineProvider manager, ref string line)
            {
                if (line.Trim() == manager.TagStart + "hello />")
                    line = manager.IndentTabs + "\t\tdocument.Append(\"hello\");";
            }
        }

        [Fact]
        public void ACallersTagHandlerRunsOnItsTagAndBuiltInNamesStay()
        {
            using (var folder = new TemplateFolder())
            {
                var engine = folder.Engine("<mte:hello />");
                engine.TagHandlers.Add("hello", new HelloTag());
                engine.Process();

                Assert.Contains("\t\tdocument.Append(\"hello\");", engine.ResultDocument.ToString());
                // Built-in names such as "if" cannot be removed, and lookup ignores case, so "IF"
                // is found. A handler the caller added can be removed again.
                Assert.False(engine.TagHandlers.Remove("if"));
                Assert.True(engine.TagHandlers.ContainsKey("IF"));
                Assert.True(engine.TagHandlers.Remove("hello"));
            }
        }
    }
}
