/*
 * Gives each test its own directory under the system temp path and deletes it, with everything in
 * it, on Dispose. Files are written in UTF-8 with CRLF line ends. Engine builds an
 * AspxTemplateEngine rooted at that directory. Page also runs Process and returns the page text.
 * Code normalises a page for comparison.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace ElbeRex.TemplateEngine.Tests
{
    /// <summary>
    /// 临时模板目录：写入 CRLF 模板文件，并像调用方那样创建引擎。
    /// </summary>
    public sealed class TemplateFolder : IDisposable
    {
        public TemplateFolder()
        {
            this.Root = Path.Combine(Path.GetTempPath(), "mte-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(this.Root);
        }

        public string Root { get; private set; }

        public string Write(string name, params string[] lines)
        {
            string path = Path.Combine(this.Root, name);
            // Creating the parent folder first lets names with a subfolder, such as
            // parts/header.html, be written.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Every file ends with CRLF, so its last template line is a complete line.
            File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n", Encoding.UTF8);
            return path;
        }

        public AspxTemplateEngine Engine(params string[] lines)
        {
            // Every call overwrites page.html, so an engine created earlier in the same test is
            // left pointing at the newest content.
            return new AspxTemplateEngine(this.Write("page.html", lines), this.Root, ApplicationInfo.Empty);
        }

        public string Page(params string[] lines)
        {
            AspxTemplateEngine engine = this.Engine(lines);
            engine.Process();
            return engine.ResultDocument.ToString();
        }

        /// <summary>
        /// 生成页面中的非空代码行，去掉缩进后以 \n 连接。
        /// </summary>
        public static string Code(string page)
        {
            // Example: "\t\tif (a)\r\n\r\n\t\t{" becomes "if (a)\n{": line ends are unified, each
            // line is trimmed and empty lines are dropped.
            return string.Join("\n", page.Replace("\r\n", "\n").Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
        }

        public void Dispose()
        {
            Directory.Delete(this.Root, true);
        }
    }
}
