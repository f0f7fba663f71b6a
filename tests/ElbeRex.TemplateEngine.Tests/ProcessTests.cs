/*
 * Checks the whole translation of a template into an ASPX page with a server-side script. It
 * covers the Page directive and Import directives, static labels written {#name#}, inline
 * expressions written {$code$}, escaped delimiters, important blocks, and the SDE, runtime-handler
 * and stopwatch options. Options come from mte:setting tags in the template or from engine
 * properties set before Process. The values true, TRUE, yes and 1 switch an option on, and no, 0
 * and false leave it off. Each test compares the page after TemplateFolder.Code has removed
 * indentation and blank lines.
 */
using System;
using Xunit;

namespace ElbeRex.TemplateEngine.Tests
{
    public class ProcessTests
    {
        [Fact]
        public void ProcessBuildsThePageFromTheTemplate()
        {
            using (var folder = new TemplateFolder())
            {
                var engine = folder.Engine(
                    "<mte:setting name=\"inherits\" value=\"Site.BasePage\" />",
                    "<mte:import namespace=\"System.Linq\" />",
                    "<mte:addstaticvar name=\"Site\" value=\"My Site\" />",
                    "<h1 class=\"t\">{#Site#} {#Owner#} {$DateTime.Now.Year$}</h1>",
                    "<p>{#TemplateEngine.Version#} {#Application.Name#} \\{$kept$} \\{#kept#}</p>",
                    "<script>var s = \"{$Title.Replace(\"a\", \"b\")$}\";</script>",
                    "<p>C:\\web {$Path.Replace(\"\\\\\", \"/\")$}</p>");
                engine.StaticVariables.Add("Owner", "Me");
                engine.Process();
                string code = TemplateFolder.Code(engine.ResultDocument.ToString());

                Assert.StartsWith("<%@ Page Language=\"C#\" AutoEventWireup=\"false\" EnableEventValidation=\"false\" EnableTheming=\"false\" EnableViewState=\"false\" Inherits=\"Site.BasePage\" %>\n"
                    + "<%@ Import Namespace=\"ElbeRex.TemplateEngine\" %>\n<%@ Import Namespace=\"System.Linq\" %>\n<script runat=\"server\">", code);
                // Worked example: "{#Site#} {#Owner#} {$DateTime.Now.Year$}" closes the string
                // literal, appends the expression and reopens it. The result is "My Site Me " +
                // DateTime.Now.Year + "</h1>".
                Assert.Contains("document.AppendLine(\"<h1 class=\\\"t\\\">My Site Me \" + DateTime.Now.Year + \"</h1>\");", code);
                // The built-in labels TemplateEngine.Version and Application.Name expand to fixed
                // text. A backslash before { keeps the delimiters as literal text, and the
                // backslash itself is removed.
                Assert.Contains("document.AppendLine(\"<p>2.0.0.0 ElbeRex TemplateEngine For Asp.Net(C#) {$kept$} {#kept#}</p>\");", code);
                // The expression keeps its own quotes unescaped. </script> is split into "</" +
                // "script>", so the generated literal cannot end the server script block.
                Assert.Contains("document.AppendLine(\"<script>var s = \\\"\" + Title.Replace(\"a\", \"b\") + \"\\\";</\" + \"script>\");", code);
                // The backslash in C:\web is doubled for the C# literal, while the backslashes
                // inside the expression are copied exactly as written.
                Assert.Contains("document.AppendLine(\"<p>C:\\\\web \" + Path.Replace(\"\\\\\", \"/\") + \"</p>\");", code);
                Assert.EndsWith("return document.ToString();\n}\n</script>", code);
                Assert.DoesNotContain("mte:", code);
            }
        }

        /// <summary>
        /// A label that was never defined expands to nothing, which leaves the space before
        /// &lt;/h1&gt;.
        /// </summary>
        [Fact]
        public void AStaticLabelThatIsNotDefinedGivesNothing()
        {
            using (var folder = new TemplateFolder())
            {
                string code = folder.Page(
                    "<mte:addstaticvar name=\"Site\" value=\"My Site\" />",
                    "<h1>{#Site#} {#Missing#}</h1>");

                Assert.Contains("document.AppendLine(\"<h1>My Site </h1>\");", code);
            }
        }

        /// <summary>
        /// The ApplicationInfo passed to the constructor fills the Application label from its name
        /// and Version ("Shop Version 3.1") and also names it in the page footer. Remove returns
        /// false for that built-in entry.
        /// </summary>
        [Fact]
        public void TheCallersApplicationNamesThePageAndBuiltInStaticVariablesCannotBeRemoved()
        {
            using (var folder = new TemplateFolder())
            {
                var app = new ApplicationInfo(Guid.Empty, "Shop", "Shop", new Version(3, 1), DateTime.MinValue, "h", "s", "c", "a");
                var engine = new AspxTemplateEngine(folder.Write("page.html", "<p>{#Application#}</p>"), folder.Root, app);
                Assert.False(engine.StaticVariables.Remove("Application"));
                engine.Process();
                string page = engine.ResultDocument.ToString();

                Assert.Contains("document.AppendLine(\"<p>Shop Version 3.1</p>\");", page);
                Assert.Contains("Powered by Shop Version 3.1 Plus", page);
            }
        }

        /// <summary>
        /// Important blocks are moved ahead of the body, lowest priority first (3 before 20),
        /// whatever their order in the template. They are placed between two marker comment lines.
        /// </summary>
        [Fact]
        public void ImportantBlocksGoFirstInPriorityOrder()
        {
            using (var folder = new TemplateFolder())
            {
                string code = TemplateFolder.Code(folder.Page(
                    "<p>body</p>",
                    "<mte:important priority=\"20\">",
                    "<p>twenty</p>",
                    "</mte:important>",
                    "<mte:important priority=\"3\">",
                    "<p>three</p>",
                    "</mte:important>"));

                Assert.Contains("StringBuilder document = new StringBuilder();\n"
                    + "// ------------------------- 优先运行的代码 开始 -------------------------\n"
                    + "document.AppendLine(\"<p>three</p>\");\ndocument.AppendLine(\"<p>twenty</p>\");\n"
                    + "// ------------------------- 优先运行的代码 结束 -------------------------\n"
                    + "document.AppendLine(\"<p>body</p>\");", code);
            }
        }

        /// <summary>
        /// A custom tempfixstring must not show up in the page. The important block and the split
        /// &lt;/script&gt; still come out correctly, and no text ending in "ElbeRex.TemplateEngine
        /// --&gt;" is left behind.
        /// </summary>
        [Fact]
        public void TempFixStringSettingLeavesNoFixStringOrMarkerInThePage()
        {
            using (var folder = new TemplateFolder())
            {
                string code = TemplateFolder.Code(folder.Page(
                    "<mte:setting name=\"tempfixstring\" value=\"[[a-fix-string-of-our-own]]\" />",
                    "<p>body</p>",
                    "<script>var x = \"{$2 * 3$}\";</script>",
                    "<mte:important priority=\"1\">",
                    "<p>first</p>",
                    "</mte:important>"));

                Assert.Contains("StringBuilder document = new StringBuilder();\n"
                    + "// ------------------------- 优先运行的代码 开始 -------------------------\n"
                    + "document.AppendLine(\"<p>first</p>\");\n"
                    + "// ------------------------- 优先运行的代码 结束 -------------------------\n"
                    + "document.AppendLine(\"<p>body</p>\");\n"
                    + "document.AppendLine(\"<script>var x = \\\"\" + 2 * 3 + \"\\\";</\" + \"script>\");", code);
                Assert.DoesNotContain("ElbeRex.TemplateEngine -->", code);
                Assert.DoesNotContain("a-fix-string-of-our-own", code);
            }
        }

        /// <summary>
        /// With usesde on, OnInit assigns both file names, using String.Empty for the one not
        /// given. It then calls ExecuteSDE and builds, stores and writes the document only when
        /// that call returns false. The second page gives only dynamicfilename.
        /// </summary>
        [Fact]
        public void UseSDEWithFileNamesSetsThemAndWritesTheStaticFile()
        {
            using (var folder = new TemplateFolder())
            {
                string code = TemplateFolder.Code(folder.Page(
                    "<mte:setting name=\"usesde\" value=\"yes\" />",
                    "<mte:setting name=\"staticfilename\" value=\"index.html\" />",
                    "<p>x</p>"));

                Assert.Contains("base.OnInit(e);\nthis.DynamicFileName = String.Empty;\nthis.StaticFileName = \"index.html\";\n"
                    + "if (this.ExecuteSDE() == false)\n{\nstring htmlDocument = this.CreateDocument();\n"
                    + "this.UpdateStaticFile(htmlDocument);\nResponse.Write(htmlDocument);\n}\n}", code);

                code = TemplateFolder.Code(folder.Page(
                    "<mte:setting name=\"usesde\" value=\"1\" />",
                    "<mte:setting name=\"dynamicfilename\" value=\"Index_aspx\" />"));
                Assert.Contains("this.DynamicFileName = \"Index_aspx\";\nthis.StaticFileName = String.Empty;", code);
            }
        }

        /// <summary>
        /// With neither file name set, OnInit throws HttpException 404 when either name is empty,
        /// before ExecuteSDE is called.
        /// </summary>
        [Fact]
        public void UseSDEWithoutFileNamesThrowsNotFoundInThePage()
        {
            using (var folder = new TemplateFolder())
            {
                string code = TemplateFolder.Code(folder.Page("<mte:setting name=\"usesde\" value=\"TRUE\" />", "<p>x</p>"));

                Assert.Contains("if (String.IsNullOrEmpty(this.DynamicFileName) || String.IsNullOrEmpty(this.StaticFileName))\n"
                    + "throw new HttpException(404, \"请求的资源不在服务器上\");\nif (this.ExecuteSDE() == false)", code);
            }
        }

        /// <summary>
        /// Options switched off leave the Page directive without an Inherits attribute. OnInit then
        /// just creates the document and writes it out.
        /// </summary>
        [Fact]
        public void SettingsThatAreNotTrueLeaveThePagePlain()
        {
            using (var folder = new TemplateFolder())
            {
                string code = TemplateFolder.Code(folder.Page(
                    "<mte:setting name=\"usesde\" value=\"no\" />",
                    "<mte:setting name=\"useruntimehandler\" value=\"0\" />",
                    "<mte:setting name=\"usestopwatch\" value=\"false\" />",
                    "<p>x</p>"));

                Assert.Contains("<%@ Page Language=\"C#\" AutoEventWireup=\"false\" EnableEventValidation=\"false\" EnableTheming=\"false\" EnableViewState=\"false\" %>", code);
                Assert.Contains("base.OnInit(e);\nstring htmlDocument = this.CreateDocument();\nResponse.Write(htmlDocument);\n}", code);
                Assert.DoesNotContain("Stopwatch", code);
                Assert.DoesNotContain("CreateDocument(ref document)", code);
            }
        }

        /// <summary>
        /// useruntimehandler calls BeginCreateDocument right after the builder is created and
        /// EndCreateDocument just before the return. usestopwatch imports System.Diagnostics,
        /// starts the watch as a page field and stops it after the footer line.
        /// </summary>
        [Fact]
        public void UseRuntimeHandlerAndUseStopwatchWrapTheDocument()
        {
            using (var folder = new TemplateFolder())
            {
                string code = TemplateFolder.Code(folder.Page(
                    "<mte:setting name=\"useruntimehandler\" value=\"true\" />",
                    "<mte:setting name=\"usestopwatch\" value=\"true\" />",
                    "<p>x</p>"));

                Assert.Contains("<%@ Import Namespace=\"System.Diagnostics\" %>", code);
                Assert.Contains("public Stopwatch Runningwatch = Stopwatch.StartNew();", code);
                Assert.Contains("StringBuilder document = new StringBuilder();\nthis.BeginCreateDocument(ref document);\ndocument.AppendLine(\"<p>x</p>\");", code);
                Assert.Contains("Plus -->\");\nthis.Runningwatch.Stop();\nthis.EndCreateDocument(ref document);\nreturn document.ToString();", code);
            }
        }

        /// <summary>
        /// Setting the UseStopwatch property in code instead of a tag adds the same import.
        /// </summary>
        [Fact]
        public void UseStopwatchSetByTheCallerImportsSystemDiagnostics()
        {
            using (var folder = new TemplateFolder())
            {
                var engine = folder.Engine("<p>x</p>");
                engine.UseStopwatch = true;
                engine.Process();

                Assert.Contains("<%@ Import Namespace=\"System.Diagnostics\" %>", engine.ResultDocument.ToString());
            }
        }
    }
}
