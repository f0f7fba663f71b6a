/*
 * Checks how AspxTemplateEngine is built and what it reads: the constructors, the tag prefix,
 * include expansion, merging of head tags, and Save. Each test works in its own TemplateFolder,
 * which is deleted on dispose. Most assertions read TemplateString straight after construction, so
 * include expansion and head merging are already finished when the constructor returns. Process is
 * called only where ResultDocument is checked. Generated code is compared after
 * TemplateFolder.Code has trimmed every line and dropped blank ones.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace ElbeRex.TemplateEngine.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// The three-argument constructor and the overload given a null prefix both fall back to
        /// "mte". ApplicationPath keeps the root with one trailing directory separator added.
        /// </summary>
        [Fact]
        public void ConstructorsReadTheTemplateWithTheirPrefixAndEncoding()
        {
            using (var folder = new TemplateFolder())
            {
                string path = folder.Write("page.html", "<p>x</p>");
                var plain = new AspxTemplateEngine(path, folder.Root, ApplicationInfo.Empty);
                var nullPrefix = new AspxTemplateEngine(path, null, folder.Root, ApplicationInfo.Empty);
                Assert.Equal("mte", plain.TagPrefix);
                Assert.Equal("mte", nullPrefix.TagPrefix);
                Assert.Equal(folder.Root + Path.DirectorySeparatorChar, plain.ApplicationPath);

                // The file is rewritten as UTF-16 and Encoding.Unicode is passed, so the accented
                // text decodes only if the encoding overload is honoured. Contains is used because
                // the template keeps its trailing CRLF.
                File.WriteAllText(path, "<p>\u00e9t\u00e9</p>\r\n", Encoding.Unicode);
                var unicode = new AspxTemplateEngine(path, Encoding.Unicode, "mte", folder.Root, ApplicationInfo.Empty);
                Assert.Contains("<p>\u00e9t\u00e9</p>", unicode.TemplateString);

                // A bare file name with no folder is resolved against the process's current
                // directory. The file gets a random name there and is deleted in finally, even
                // when the assertion fails.
                string bare = "mte-" + Guid.NewGuid().ToString("N") + ".html";
                File.WriteAllText(bare, "<p>bare</p>\r\n");
                try
                {
                    Assert.Contains("<p>bare</p>", new AspxTemplateEngine(bare, folder.Root, ApplicationInfo.Empty).TemplateString);
                }
                finally
                {
                    File.Delete(bare);
                }
            }
        }

        /// <summary>
        /// Only tags carrying the configured prefix "abc" are translated. The mte:if line is
        /// treated as plain output and escaped into an AppendLine call, and no block is opened for
        /// it although it is never closed.
        /// </summary>
        [Fact]
        public void AnotherTagPrefixDrivesTheTags()
        {
            using (var folder = new TemplateFolder())
            {
                string path = folder.Write("page.html",
                    "<abc:import namespace=\"System.Linq\" />",
                    "<abc:if expression=\"true\">",
                    "<p>x</p>",
                    "</abc:if>",
                    "<mte:if expression=\"false\">");
                var engine = new AspxTemplateEngine(path, "abc", folder.Root, ApplicationInfo.Empty);
                engine.Process();
                string code = TemplateFolder.Code(engine.ResultDocument.ToString());

                Assert.Contains("<%@ Import Namespace=\"System.Linq\" %>", code);
                // The expected text has no tabs because Code trims each generated line.
                Assert.Contains("if (true)\n{\ndocument.AppendLine(\"<p>x</p>\");\n}", code);
                Assert.Contains("document.AppendLine(\"<mte:if expression=\\\"false\\\">\");", code);
            }
        }

        /// <summary>
        /// Each bad input is rejected at construction: a missing file throws FileNotFoundException,
        /// while an empty application path and an empty template throw ArgumentNullException named
        /// after the offending parameter.
        /// </summary>
        [Fact]
        public void ConstructorRejectsAMissingFileAnEmptyApplicationPathAndAnEmptyTemplate()
        {
            using (var folder = new TemplateFolder())
            {
                Assert.Throws<FileNotFoundException>(() => new AspxTemplateEngine(Path.Combine(folder.Root, "none.html"), folder.Root, ApplicationInfo.Empty));

                string page = folder.Write("page.html", "<p>x</p>");
                var e = Assert.Throws<ArgumentNullException>(() => new AspxTemplateEngine(page, string.Empty, ApplicationInfo.Empty));
                Assert.Equal("applicationPath", e.ParamName);

                // The same page is emptied after a valid path was accepted, so the template check
                // is what fails here.
                File.WriteAllText(page, string.Empty);
                e = Assert.Throws<ArgumentNullException>(() => new AspxTemplateEngine(page, folder.Root, ApplicationInfo.Empty));
                Assert.Equal("templateString", e.ParamName);
            }
        }

        /// <summary>
        /// header.html includes inner.html by a bare name, and inner.html sits in parts/, so a
        /// nested include resolves from the including file's folder. Extra spaces before file= and
        /// none before --&gt; are still accepted. An include whose file does not exist is left in
        /// the text unchanged.
        /// </summary>
        [Fact]
        public void IncludesAreReadNestedAndFromSubFoldersAndAMissingOneStays()
        {
            using (var folder = new TemplateFolder())
            {
                string header = folder.Write("parts/header.html", "<h1>head</h1>", "<!--#include file=\"inner.html\" -->");
                string inner = folder.Write("parts/inner.html", "<h2>inner</h2>");
                string footer = folder.Write("footer.html", "<p>foot</p>");
                var engine = folder.Engine(
                    "<!--#include file=\"parts/header.html\" -->",
                    "<!--#include   file=\"footer.html\"-->",
                    "<!--#include file=\"missing.html\" -->");

                Assert.Equal("<h1>head</h1>\n<h2>inner</h2>\n<p>foot</p>\n<!--#include file=\"missing.html\" -->", TemplateFolder.Code(engine.TemplateString));
                // Files lists the page first, then the includes in the depth-first order they were
                // read (header, inner, footer). The missing file is not listed.
                Assert.Equal(new[] { engine.FileName, header, inner, footer }, engine.Files);

                folder.Write("leaf.html", "<i>leaf</i>");
                // Twelve sibling includes all point at the same leaf.html, so one file reached
                // many times is expanded at every place. No #include directive is left anywhere.
                string[] siblings = Enumerable.Range(0, 12).Select(i => string.Format("<!--#include file=\"s{0}.html\" -->", i)).ToArray();
                for (int i = 0; i < siblings.Length; i++)
                    folder.Write(string.Format("s{0}.html", i), "<!--#include file=\"leaf.html\" -->");
                Assert.DoesNotContain("#include", folder.Engine(siblings).TemplateString);
            }
        }

        /// <summary>
        /// The included meta charset duplicates one already present and is dropped. The later meta
        /// name moves up beside the first meta, and b.css joins right after a.css. Tags of one kind
        /// gather where the first of that kind stood, while title keeps its place between them.
        /// </summary>
        [Fact]
        public void RepeatedHeadTagsAreGatheredAtTheFirstOnesPlace()
        {
            using (var folder = new TemplateFolder())
            {
                folder.Write("head.html", "<meta charset=\"utf-8\">", "<link rel=\"stylesheet\" href=\"b.css\">");
                var engine = folder.Engine(
                    "<head>",
                    "<meta charset=\"utf-8\">",
                    "<title>T</title>",
                    "<link rel=\"stylesheet\" href=\"a.css\">",
                    "<!--#include file=\"head.html\" -->",
                    "<meta name=\"k\" content=\"v\">",
                    "</head>");

                Assert.Equal(
                    "<head>\n<meta charset=\"utf-8\">\n<meta name=\"k\" content=\"v\">\n<title>T</title>\n"
                    + "<link rel=\"stylesheet\" href=\"a.css\">\n<link rel=\"stylesheet\" href=\"b.css\">\n</head>",
                    TemplateFolder.Code(engine.TemplateString));
            }
        }

        /// <summary>
        /// Save writes the processed page. A second Save on the same engine leaves the file text
        /// identical, and ResultDocument still equals it, so nothing is appended twice.
        /// </summary>
        [Fact]
        public void SaveProcessesFirstAndWritesThePageOnce()
        {
            using (var folder = new TemplateFolder())
            {
                var engine = folder.Engine("<p>x</p>");
                string file = Path.Combine(folder.Root, "page.aspx");
                engine.Save(file);
                string saved = File.ReadAllText(file);
                Assert.Contains("document.AppendLine(\"<p>x</p>\");", saved);

                engine.Save(file);
                Assert.Equal(saved, File.ReadAllText(file));
                Assert.Equal(saved, engine.ResultDocument.ToString());
            }
        }
    }
}
