/*
 * Command-line entry point that resolves the template and output paths to absolute form, builds an
 * AspxTemplateEngine from the template, and saves the result to the output file.
 */
using System;
using System.IO;

namespace ElbeRex.TemplateEngine.Example
{
    /// <summary>
    /// 示例：将模板文件编译为 .aspx 页面。
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Any argument count other than two prints usage and exits with code 1.
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: Example <template file> <output .aspx file>");
                return 1;
            }

            string templatePath = Path.GetFullPath(args[0]);
            string outputPath = Path.GetFullPath(args[1]);

            // The template's own directory is passed as the second argument.
            AspxTemplateEngine engine = new AspxTemplateEngine(templatePath, Path.GetDirectoryName(templatePath), ApplicationInfo.Empty);
            engine.Save(outputPath);

            Console.WriteLine(string.Format("{0} -> {1}", templatePath, outputPath));
            return 0;
        }
    }
}
