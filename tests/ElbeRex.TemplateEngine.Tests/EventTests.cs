/*
 * Checks the hooks around Process. IProcessHandler can rewrite the template before translation and
 * replace the result after it. ProgressChanged and Completed report on the run. Both handler
 * methods take their value by ref, so assigning a new string or a new StringBuilder replaces what
 * the engine keeps. The second test cancels from inside a ProgressChanged handler and checks three
 * things: line handling stops there, the page is still closed off, and Completed still fires.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xunit;

namespace ElbeRex.TemplateEngine.Tests
{
    public class EventTests
    {
        /// <summary>
        /// BeforeProcess swaps the paragraph text before any line is translated. AfterProcess puts
        /// the ASP.NET comment in front of the finished page inside a new builder.
        /// </summary>
        private sealed class Handler : IProcessHandler
        {
            public void BeforeProcess(TemplateEngineProvider manager, ref string templateString)
            {
                templateString = templateString.Replace("<p>old</p>", "<p>new</p>");
            }

            public void AfterProcess(TemplateEngineProvider manager, ref StringBuilder resultDocument)
            {
                resultDocument = new StringBuilder("<%-- custom --%>\r\n").Append(resultDocument);
            }
        }

        [Fact]
        public void AProcessHandlerChangesTheTemplateAndTheResult()
        {
            using (var folder = new TemplateFolder())
            {
                var engine = folder.Engine("<p>old</p>");
                engine.ProcessHandler = new Handler();
                CompletedEventEventArgs completed = null;
                engine.Completed += (sender, e) => completed = e;
                engine.Process();
                string page = engine.ResultDocument.ToString();

                // The custom comment comes before the Page directive, which shows AfterProcess
                // runs on the complete page, directives included.
                Assert.StartsWith("<%-- custom --%>\r\n<%@ Page", page);
                Assert.Contains("document.AppendLine(\"<p>new</p>\");", page);
                // Completed carries the document after AfterProcess has replaced it, together with
                // the template's file name.
                Assert.Equal(page, completed.ResultDocument.ToString());
                Assert.Equal(engine.FileName, completed.FileName);
            }
        }

        [Fact]
        public void ProgressChangedReportsEachLineAndCancelStopsTheLoop()
        {
            using (var folder = new TemplateFolder())
            {
                var engine = folder.Engine("<p>one</p>", "<mte:if expression=\"a\">", "<p>two</p>", "</mte:if>");
                var seen = new List<ProgressChangedEventArgs>();
                // Cancel is called from within the event for the mte:if line, so exactly two lines
                // are reported.
                engine.ProgressChanged += (sender, e) =>
                {
                    seen.Add(e);
                    if (e.OriginalCode.StartsWith("<mte:if"))
                        engine.Cancel();
                };
                bool completed = false;
                engine.Completed += (sender, e) => completed = true;
                engine.Process();
                string page = engine.ResultDocument.ToString();

                Assert.Equal(new[] { "<p>one</p>", "<mte:if expression=\"a\">" }, seen.ConvertAll(e => e.OriginalCode));
                // ProcessedCode of the cancelling line already holds the translated if, so the
                // event fires after a line has been translated.
                Assert.Contains("if (a)", seen[1].ProcessedCode);
                // Two of the four template lines were handled, so the reported Progress stays
                // below 1 and line numbers rise.
                Assert.True(seen[1].LineNumber > seen[0].LineNumber && seen[1].Progress < 1);
                Assert.DoesNotContain("<p>two</p>", page);
                // <p>two</p> is never emitted, yet the page still ends with the return statement.
                // Cancelling skips the remaining template lines but not the code that closes the
                // page.
                Assert.Contains("return document.ToString();", page);
                Assert.True(completed && engine.Cancelled);
            }
        }
    }
}
