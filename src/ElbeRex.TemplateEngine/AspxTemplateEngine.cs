/*
 * Turns a tag-based template into the source of an ASP.NET page whose server-side script builds
 * the HTML when the page runs. Process calls _Process, which first escapes `</script>` and puts
 * every prefixed tag on its own line. The overridden steps then strip namespace imports, priority
 * blocks, settings and static variables, and replace `{#...#}` and `{$...$}` bindings. After that
 * it writes a page directive, imports, an OnInit method and a CreateDocument method into
 * _ResultDocument. Each template line becomes either C# produced by the tag handlers or a
 * document.AppendLine call carrying the escaped text. _ProcessSSI and _ProcessChildSSI expand
 * include directives recursively and share the _TempNestting counter, which MaxNestting bounds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine
{
    /// <summary>
    /// 基于网鸟Asp.Net模板引擎模型提供了针对 <code>.aspx</code> 文档模板处理的实现。
    /// </summary>
    public class AspxTemplateEngine : TemplateEngineProvider
    {
        /// <summary>
        /// 由模板引擎解析生成的文档。
        /// </summary>
        private StringBuilder _ResultDocument;

        #region 构造函数

        /// <summary>
        /// 初始化 <see cref="AspxTemplateEngine"/> 类的新实例。
        /// </summary>
        /// <param name="fileName">当前模板的绝对路径。</param>
        /// <param name="applicationPath">当前程序集的路径。</param>
        /// <param name="application">应用程序实体，用于管理应用程序相关信息。</param>
        public AspxTemplateEngine(string fileName, string applicationPath, ApplicationInfo application)
            : base(fileName, Encoding.UTF8, "mte", applicationPath, application)
        {
        }

        /// <summary>
        /// 初始化 <see cref="AspxTemplateEngine"/> 类的新实例。
        /// </summary>
        /// <param name="fileName">当前模板的绝对路径。</param>
        /// <param name="tagPrefix">模板标记前缀。</param>
        /// <param name="applicationPath">当前程序集的路径。</param>
        /// <param name="application">应用程序实体，用于管理应用程序相关信息。</param>
        public AspxTemplateEngine(string fileName, string tagPrefix, string applicationPath, ApplicationInfo application)
            : base(fileName, Encoding.UTF8, tagPrefix, applicationPath, application)
        {
        }

        /// <summary>
        /// 初始化 <see cref="AspxTemplateEngine"/> 类的新实例。
        /// </summary>
        /// <param name="fileName">当前模板的绝对路径。</param>
        /// <param name="encoding">对象的字符编码方式。</param>
        /// <param name="tagPrefix">模板标记前缀。</param>
        /// <param name="applicationPath">当前程序集的路径。</param>
        /// <param name="application">应用程序实体，用于管理应用程序相关信息。</param>
        public AspxTemplateEngine(string fileName, Encoding encoding, string tagPrefix, string applicationPath, ApplicationInfo application)
            : base(fileName, encoding, tagPrefix, applicationPath, application)
        {
        }

        #endregion

        #region 重载基类方法

        /// <summary>
        /// 处理文档中的服务器端包含(SSI)标记。
        /// </summary>
        /// <param name="text">要被处理的文档内容。</param>
        /// <param name="path">当前文档所在的目录。</param>
        /// <returns>处理后的文档内容。</returns>
        protected override string _ProcessSSI(string text, string path)
        {
            // Matches top-level include directives such as `<!--#include file="inc/head.htm" -->`,
            // allowing any whitespace around `file=` and before `-->`; group 1 holds the relative
            // path.
            Regex reg = new Regex("<!--#include\\s+file=\"([^\"]+?)\"\\s*-->", RegexOptions);
            MatchCollection matches = reg.Matches(text);

            string result = string.Empty;

            string currPath = string.Empty;

            string currFile = string.Empty;

            //限制SSI包含嵌套的层数，防止无限嵌套包含造成程序崩溃。
            this._TempNestting++;

            string pathName;
            int lastPos;

            FileInfo file;

            foreach (Match m in matches)
            {
                string ssiPath = m.Groups[1].Value;
                pathName = ssiPath.Replace("/", Path.DirectorySeparatorChar.ToString());

                // Forward slashes were turned into the platform separator so the directory part
                // can be split off. Example on Windows with path `C:\site` and file
                // "inc/head.htm": pathName is `inc\head.htm`, lastPos becomes 3 and then 4,
                // currPath is `C:\site\inc\` and currFile is `C:\site\inc\head.htm`.
                lastPos = pathName.LastIndexOf(Path.DirectorySeparatorChar);

                // A bare file name resolves in the current directory, which also stays the base
                // for the includes inside that file.
                if (lastPos == -1)
                {
                    currPath = path;
                    currFile = Path.Combine(currPath, pathName);
                }
                else
                {
                    lastPos += 1;

                    // currPath carries the include's own directory, so includes nested in that
                    // file resolve relative to it rather than to the outer template.
                    currPath = Path.Combine(path, pathName.Substring(0, lastPos));
                    currFile = Path.Combine(currPath, pathName.Substring(lastPos, (pathName.Length - lastPos)));
                }

                file = new FileInfo(currFile);

                // Existing files are recorded in Files once. A missing file is skipped, and its
                // directive stays in the text unchanged.
                if (file.Exists)
                {
                    if (!Files.Contains(currFile))
                        Files.Add(file.FullName);
                }
                else
                {
                    continue;
                }

                // The included file is read with the template's encoding and its own includes are
                // expanded first. Then every occurrence of this directive in text is replaced at
                // once.
                result = File.ReadAllText(currFile, TextEncoding);
                result = this._ProcessChildSSI(result, currPath);

                text = text.Replace(m.Groups[0].Value, result);
            }

            // Header tags are gathered only here, after all includes are in place, so meta, title
            // and link tags coming from several files collect at the first position of each kind.
            if (!string.IsNullOrEmpty(text))
            {
                text = this.ProcessHeaderTags(text, "meta");
                text = this.ProcessHeaderTags(text, "title");
                text = this.ProcessHeaderTags(text, "link");
            }

            // Undoes the increment above, so the counter returns to its value on entry.
            this._TempNestting--;

            return text;
        }

        /// <summary>
        /// 嵌套模式方式处理文档中服务器端包含(SSI)标记。
        /// </summary>
        /// <param name="text">要被处理的文档内容。</param>
        /// <param name="path">当前文档所在的目录。</param>
        /// <returns>处理后的文档内容。</returns>
        private string _ProcessChildSSI(string text, string path)
        {
            // This pattern needs exactly one space before `file=` and one before `-->`. Directives
            // spaced differently inside included files are left unexpanded.
            Regex reg = new Regex("<!--#include file=\"([^\"]+?)\" -->", RegexOptions);
            MatchCollection matches = reg.Matches(text);

            string currPath = string.Empty;

            string currFile = string.Empty;

            //限制SSI包含嵌套的层数，防止无限嵌套包含造成程序崩溃。
            this._TempNestting++;

            // Bounds the recursion. With MaxNestting 3, the top call raises the counter to 1, the
            // first child call to 2 and the next to 3. That call returns its text unchanged, so
            // includes that deep remain as raw directives.
            if (this._TempNestting >= MaxNestting)
            {
                this._TempNestting--;
                return text;
            }

            string pathName;
            int lastPos;

            FileInfo file;

            foreach (Match m in matches)
            {
                string ssiPath = m.Groups[1].Value;
                pathName = ssiPath.Replace("/", Path.DirectorySeparatorChar.ToString());

                lastPos = pathName.LastIndexOf(Path.DirectorySeparatorChar);

                if (lastPos == -1)
                {
                    currPath = path;
                    currFile = Path.Combine(currPath, pathName);
                }
                else
                {
                    lastPos += 1;

                    currPath = Path.Combine(path, pathName.Substring(0, lastPos));
                    currFile = Path.Combine(currPath, pathName.Substring(lastPos, (pathName.Length - lastPos)));
                }

                file = new FileInfo(currFile);

                if (file.Exists)
                {
                    if (!Files.Contains(currFile))
                        Files.Add(file.FullName);
                }
                else
                {
                    continue;
                }

                // The included content goes in raw. The recursive call below rescans the whole
                // updated text with currPath as base, which expands any includes the inserted file
                // brought in.
                text = text.Replace(m.Groups[0].Value, File.ReadAllText(currFile, TextEncoding));
                text = this._ProcessChildSSI(text, currPath);
            }

            this._TempNestting--;

            return text;
        }

        /// <summary>
        /// 简化并处理文档头标记(&lt;head&gt;...&lt;/head&gt;)内部重复标记。
        /// </summary>
        /// <param name="text">要被处理的文档内容。</param>
        /// <param name="tag">指定处理的标记。</param>
        /// <returns>处理后的文档内容。</returns>
        private string ProcessHeaderTags(string text, string tag)
        {
            // Group 1 is the opening tag. The optional group 2 runs up to a closing tag, so a
            // title's text is captured with it, while meta and link usually match as the opening
            // tag alone.
            Regex reg = new Regex(string.Format("(<{0}[^>]*?>)(.*</{0}>)?", tag), RegexOptions);
            MatchCollection matches = reg.Matches(text);

            // key is a growing template: each distinct tag found is inserted before the `{Tag}`
            // marker, followed by CRLF.
            string key = "{Tag}";

            string keyValue = string.Empty;
            int matchCount = 0;

            Group group;

            foreach (Match m in matches)
            {
                matchCount += 1;

                group = m.Groups[0];
                keyValue = group.Value;

                // Skips tags whose exact text is already in key, so duplicates appear only once in
                // the merged block.
                if (key.IndexOf(keyValue) == -1)
                    key = key.Replace("{Tag}", keyValue.Trim() + "\r\n{Tag}");

                // The first match is swapped for the `{TagPosition}` placeholder by index; its
                // index is still valid because text has not changed yet. Later matches are removed
                // by value, which also deletes every identical copy.
                if (matchCount > 1)
                    text = text.Replace(keyValue, string.Empty);
                else
                    text = text.Remove(group.Index, group.Length).Insert(group.Index, "{TagPosition}");
            }

            // Example: `<meta a>` then `<meta b>` makes key `<meta a>\r\n<meta b>\r\n{Tag}`. The
            // first tag becomes the placeholder and the second is removed. The placeholder then
            // becomes `<meta a>\r\n<meta b>\r\n`.
            text = Regex.Replace(text, @"(\{TagPosition\})+?", key.Replace("{Tag}", string.Empty), RegexOptions.None);

            return text;
        }

        /// <summary>
        /// 处理模板字符串中关于引入名称空间的相关代码。
        /// </summary>
        /// <param name="templateString">一个包含待处理的模板字符串的引用参数。</param>
        protected override void ProcessNamespace(ref string templateString)
        {
            // Matches `<prefix:import namespace="..." />`. Each namespace is registered, with
            // AddNamespace ignoring repeats, and the tag is removed from the template.
            Regex reg = new Regex(string.Format("<{0}:import\\s+namespace=\"([^\\\"]+?)\"\\s*/>", TagPrefix), RegexOptions);
            MatchCollection matches = reg.Matches(templateString);

            foreach (Match m in matches)
            {
                this.AddNamespace(m.Groups[1].Value);

                templateString = templateString.Replace(m.Groups[0].Value, string.Empty);
            }
        }

        /// <summary>
        /// 处理模板字符串中关于优先处理标记的相关代码。
        /// </summary>
        /// <param name="templateString">一个包含待处理的模板字符串的引用参数。</param>
        protected override void ProcessImportant(ref string templateString)
        {
            // Each priority block is a number and a body. The body is cut from the template and
            // kept in _Important under that number.
            Regex reg = new Regex(string.Format("<{0}:important priority=\"(\\d+)\">(.+?)</{0}:important>", TagPrefix), RegexOptions);
            MatchCollection matches = reg.Matches(templateString);

            string code = string.Empty;

            int key;

            //抽取模板文档中声明的优先处理代码。
            foreach (Match m in matches)
            {
                key = 0;

                // A priority that does not parse leaves key at 0, because TryParse sets its out
                // value to 0 on failure.
                int.TryParse(m.Groups[1].Value, out key);
                code = m.Groups[2].Value;

                this._Important.Add(key, code);

                templateString = templateString.Replace(m.Groups[0].Value, string.Empty);
            }

            // Without priority blocks the template is left as it is, with no commentary lines
            // added.
            if (this._Important.Count == 0)
                return;

            //对抽取的优先处理代码进行排序。
            IOrderedEnumerable<int> orders = this._Important.Keys.OrderBy(item => item);

            //按优先级顺序合并代码。
            code = CreateCommentaryLine("优先运行的代码 开始", 80);
            // Bodies are joined in ascending priority. Blocks with priorities 2 and 1 put the body
            // of 1 first, ahead of the rest of the template.
            foreach (int order in orders)
            {
                code += this._Important[order];
            }

            //附加执行内容到模板字符串的开头。
            templateString = string.Format("{0}{1}{2}{3}", code, CreateCommentaryLine("优先运行的代码 结束", 80), NewLineTag, templateString);
        }

        /// <summary>
        /// 取得、分析并处理模板字符串中声明的参数(设置)标记。
        /// </summary>
        /// <param name="templateString">一个包含待处理的模板字符串的引用参数。</param>
        protected override void ProcessSettings(ref string templateString)
        {
            // Attributes must appear as name then value, separated by single spaces and ending in
            // ` />`. `[^"]+` rejects an empty value, so such a tag is not matched at all.
            Regex reg = new Regex(string.Format("<{0}:setting name=\"([^\"]+)\" value=\"([^\"]+)\" />", TagPrefix), RegexOptions);
            MatchCollection matches = reg.Matches(templateString);

            string name;
            string val;

            int number;

            foreach (Match m in matches)
            {
                // Setting names are compared in lower case, so `UseSDE` and `usesde` are the same.
                // Unknown names match no case, but their tag is still removed below.
                name = m.Groups[1].Value.ToLower();
                val = m.Groups[2].Value;

                switch (name)
                {
                    case "usesde":
                        // Global.ToBoolean converts the text value for each of the three flag
                        // settings.
                        UseSDE = Global.ToBoolean(val);
                        break;
                    case "dynamicfilename":
                        if (!string.IsNullOrEmpty(val))
                            DynamicFileName = val;
                        break;
                    case "staticfilename":
                        if (!string.IsNullOrEmpty(val))
                            StaticFileName = val;
                        break;
                    case "maxnestting":
                        number = 0;
                        // A value that is not an integer leaves MaxNestting unchanged.
                        if (int.TryParse(val, out number))
                            MaxNestting = number;
                        break;
                    // A new TempFixString takes effect only after _Process replaces the old marker
                    // already written into the template.
                    case "tempfixstring":
                        if (!string.IsNullOrEmpty(val))
                            TempFixString = val;
                        break;
                    case "useruntimehandler":
                        UseRuntimeHandler = Global.ToBoolean(val);
                        break;
                    case "usestopwatch":
                        UseStopwatch = Global.ToBoolean(val);
                        break;
                    case "inherits":
                        // Inherits goes straight into the generated page directive.
                        Inherits = val;
                        break;
                }

                templateString = templateString.Replace(m.Groups[0].Value, string.Empty);
            }
        }

        /// <summary>
        /// 取得、分析并处理模板字符串中声明的静态变量标记。
        /// </summary>
        /// <param name="templateString">一个包含待处理的模板字符串的引用参数。</param>
        protected override void ProcessStaticVariable(ref string templateString)
        {
            // The value may be empty (`[^"]*`), so a tag with `value=""` stores an empty string.
            Regex reg = new Regex(string.Format("<{0}:addstaticvar name=\"([^\"]+)\" value=\"([^\"]*)\" />", TagPrefix), RegexOptions);
            MatchCollection matches = reg.Matches(templateString);

            string name;
            string value;

            foreach (Match m in matches)
            {
                name = m.Groups[1].Value;
                value = m.Groups[2].Value;

                value = string.IsNullOrEmpty(value) ? string.Empty : value;

                StaticVariables.Add(name, value);

                templateString = templateString.Replace(m.Groups[0].Value, string.Empty);
            }
        }

        /// <summary>
        /// 分析并处理模板字符串中声明的指定绑定运行时对象成员的标记。
        /// </summary>
        /// <param name="templateString">一个包含待处理的模板字符串的引用参数。</param>
        protected override void ProcessLabel(ref string templateString)
        {
            // An escaped binding `\{$a$}` becomes `*FIX$a$FIX*`, where FIX is TempFixString, so
            // the pattern below no longer matches it. _Process turns it back into a literal
            // `{$a$}` at the end.
            templateString = Regex.Replace(templateString, @"\\\{(\$.+?\$)\}", string.Format("*{0}$1{0}*", TempFixString), RegexOptions);

            Regex reg = new Regex(@"\{\$(.+?)\$\}", RegexOptions);
            MatchCollection matches = reg.Matches(templateString);

            string expression;
            foreach (Match m in matches)
            {
                // Backslashes and quotes inside the expression get the FIX marker. The text-line
                // escaping in _Process doubles them, and the final replacements in _Process
                // restore them, so the expression reaches the generated C# unchanged.
                expression = m.Groups[1].Value.Replace("\\", TempFixString + "\\").Replace("\"", TempFixString + "\"");
                // Example: text line `Hi {$Name$}` becomes `Hi FIX" + Name + FIX"`. After escaping
                // and restoring, it yields `document.AppendLine("Hi " + Name + "");`.
                expression = string.Format("{1}\" + {0} + {1}\"", expression, TempFixString);

                templateString = templateString.Replace(m.Groups[0].Value, expression);
            }
        }

        /// <summary>
        /// 分析并处理模板字符串中声明的指定绑定预定义变量成员的标记。
        /// </summary>
        /// <param name="templateString">一个包含待处理的模板字符串的引用参数。</param>
        protected override void ProcessStaticLabel(ref string templateString)
        {
            // Escaped static bindings `\{#k#}` are protected in the same way and restored to
            // `{#k#}` at the end of _Process.
            templateString = Regex.Replace(templateString, @"\\\{(#.+?#)\}", string.Format("*{0}$1{0}*", TempFixString), RegexOptions);

            Regex reg = new Regex(@"\{#(.+?)#\}", RegexOptions);
            MatchCollection matches = reg.Matches(templateString);

            string key;
            string val;
            foreach (Match m in matches)
            {
                key = m.Groups[1].Value;
                val = string.Empty;

                // An empty key, an unknown key or a null value gives an empty string. Replace
                // substitutes every occurrence of the same binding at once.
                if (!string.IsNullOrEmpty(key) && StaticVariables.ContainsKey(key) && StaticVariables[key] != null)
                {
                    val = StaticVariables[key];
                }

                templateString = templateString.Replace(m.Groups[0].Value, val);
            }
        }

        /// <summary>
        /// 分析并处理模板字符串内容。
        /// </summary>
        private void _Process()
        {
            // Cancelled is cleared for this run. ProcessTime is stamped once and reused in the
            // header comment and the published footer.
            this.Cancelled = false;
            this.ProcessTime = DateTime.Now;

            bool needsEmptyLine = false;

            string tempFixString = this.TempFixString;
            // A literal `</script>` becomes `</FIX" + FIX"script>`, which ends up as `"</" +
            // "script>"` in the generated code. Without this, it would close the `<script
            // runat="server">` block.
            string templateString = Regex.Replace(this._TemplateString, @"</script>", string.Format("</{0}\" + {0}\"script>", this.TempFixString), RegexOptions);
            // Every prefixed tag is wrapped in CRLFs, so the CRLF split below sees it as a line of
            // its own. A line is treated as a tag only if it starts with TagStart or TagEnd.
            templateString = Regex.Replace(templateString, string.Format(@"[\t ]*?</?{0}:.+>", this.TagPrefix), "\r\n$0\r\n", RegexOptions);

            // BeforeProcess may rewrite the whole template before any tag is read.
            if (this.ProcessHandler != null)
                this.ProcessHandler.BeforeProcess(this, ref templateString);

            //处理文档中声明的特性。
            this.ProcessNamespace(ref templateString);
            this.ProcessImportant(ref templateString);
            this.ProcessSettings(ref templateString);

            //模板中声明的临时修正字符串替换此前已用于转义和标记的修正字符串。
            if (this.TempFixString != tempFixString)
                templateString = templateString.Replace(tempFixString, this.TempFixString);

            // UseStopwatch is known only after ProcessSettings. The generated page declares a
            // Stopwatch field, which needs this namespace.
            if (this.UseStopwatch)
                this.AddNamespace("System.Diagnostics");

            this.ProcessStaticVariable(ref templateString);

            //处理文档中声明的绑定，
            //由于绑定属性中存在嵌套绑定的情况，
            //因此静态绑定属性必须优先处理。
            this.ProcessStaticLabel(ref templateString);
            this.ProcessLabel(ref templateString);

            // _Process writes to the _ResultDocument field directly. The field must already hold a
            // builder, which the ResultDocument getter creates on first read.
            templateString = templateString.Trim();

            //初始化目标对象的数据结构。
            if (string.IsNullOrEmpty(this.Inherits))
                this._ResultDocument.AppendLine("<%@ Page Language=\"C#\" AutoEventWireup=\"false\" EnableEventValidation=\"false\" EnableTheming=\"false\" EnableViewState=\"false\" %>");
            else
                this._ResultDocument.AppendLine("<%@ Page Language=\"C#\" AutoEventWireup=\"false\" EnableEventValidation=\"false\" EnableTheming=\"false\" EnableViewState=\"false\" Inherits=\"" + this.Inherits + "\" %>");

            //添加在模板文档中声明的名称空间。
            IOrderedEnumerable<string> namespaces = this._Namespaces.OrderBy(@namespace => @namespace);
            // Namespaces are emitted in sorted order, whatever order the template declared them
            // in.
            string importNamespaces = string.Empty;
            foreach (string @namespace in namespaces)
                importNamespaces += string.Format("<%@ Import Namespace=\"{0}\" %>\r\n", @namespace);

            // AppendLine after the CRLF-terminated imports leaves one blank line before the script
            // block.
            this._ResultDocument.AppendLine(importNamespaces);

            this._ResultDocument.AppendLine("<script runat=\"server\">");
            this._ResultDocument.AppendLine(string.Empty);
            this._ResultDocument.AppendLine("\t/********************************************************************************************");
            this._ResultDocument.AppendLine("\t *");
            this._ResultDocument.AppendLine("\t * 应用程序：" + this.Application.ProductName);
            this._ResultDocument.AppendLine("\t * 当前版本：Version " + this.Application.Version.ToString());
            this._ResultDocument.AppendLine("\t * 版权所有：" + this.Application.CopyrightHolder);
            this._ResultDocument.AppendLine("\t * 官方网站：" + this.Application.HomePage);
            this._ResultDocument.AppendLine("\t * 技术论坛：" + this.Application.SupportPage);
            this._ResultDocument.AppendLine("\t *");
            // Builds an application-relative path. Example: FileName `C:\site\t\a.htm` with
            // ApplicationPath `C:\site\` gives `~/t/a.htm`.
            this._ResultDocument.AppendLine("\t * 模板文件：~/" + this.FileName.Replace(this.ApplicationPath, string.Empty).Replace(@"\", "/"));
            this._ResultDocument.AppendLine("\t * 最后更新：" + this.ProcessTime.ToString("r"));
            this._ResultDocument.AppendLine("\t *");
            this._ResultDocument.AppendLine("\t *******************************************************************************************/");
            this._ResultDocument.AppendLine(string.Empty);

            // The stopwatch field starts when the page object is created and is stopped at the end
            // of the generated CreateDocument.
            if (this.UseStopwatch)
            {
                this._ResultDocument.AppendLine("\tpublic Stopwatch Runningwatch = Stopwatch.StartNew();");
                this._ResultDocument.AppendLine(string.Empty);
            }

            this._ResultDocument.AppendLine("\tprotected override void OnInit(EventArgs e)");
            this._ResultDocument.AppendLine("\t{");
            this._ResultDocument.AppendLine("\t\tbase.OnInit(e);");
            this._ResultDocument.AppendLine(string.Empty);

            //添加静态文件处理调用代码。
            if (this.UseSDE)
            {
                // With neither file name set in the template, the generated OnInit checks the
                // page's own names at run time and throws HTTP 404 if either is empty.
                if (string.IsNullOrEmpty(this.DynamicFileName) && string.IsNullOrEmpty(this.StaticFileName))
                {
                    //准则：引发一个终止的 HttpException 。
                    //作用：指示对特定请求 URL 的调用。
                    this._ResultDocument.AppendLine("\t\tif (String.IsNullOrEmpty(this.DynamicFileName) || String.IsNullOrEmpty(this.StaticFileName))");
                    this._ResultDocument.AppendLine("\t\t\tthrow new HttpException(404, \"请求的资源不在服务器上\");");
                }
                else
                {
                    // When only one name is set, the other is assigned String.Empty. Names are
                    // inserted verbatim between quotes in the generated C#.
                    if (string.IsNullOrEmpty(this.DynamicFileName))
                        this._ResultDocument.AppendLine("\t\tthis.DynamicFileName = String.Empty;");
                    else
                        this._ResultDocument.AppendLine("\t\tthis.DynamicFileName = \"" + this.DynamicFileName + "\";");

                    if (string.IsNullOrEmpty(this.StaticFileName))
                        this._ResultDocument.AppendLine("\t\tthis.StaticFileName = String.Empty;");
                    else
                        this._ResultDocument.AppendLine("\t\tthis.StaticFileName = \"" + this.StaticFileName + "\";");
                }

                this._ResultDocument.AppendLine(string.Empty);

                // The generated code builds, saves and writes the HTML only when ExecuteSDE
                // returns false.
                this._ResultDocument.AppendLine("\t\tif (this.ExecuteSDE() == false)");
                this._ResultDocument.AppendLine("\t\t{");

                this._ResultDocument.AppendLine("\t\t\tstring htmlDocument = this.CreateDocument();");
                this._ResultDocument.AppendLine(string.Empty);

                this._ResultDocument.AppendLine("\t\t\tthis.UpdateStaticFile(htmlDocument);");
                this._ResultDocument.AppendLine(string.Empty);

                this._ResultDocument.AppendLine("\t\t\tResponse.Write(htmlDocument);");
                this._ResultDocument.AppendLine("\t\t}");
            }
            else
            {
                // Without SDE, every request builds the HTML and writes it to the response.
                this._ResultDocument.AppendLine("\t\tstring htmlDocument = this.CreateDocument();");
                this._ResultDocument.AppendLine(string.Empty);

                this._ResultDocument.AppendLine("\t\tResponse.Write(htmlDocument);");
            }

            this._ResultDocument.AppendLine("\t}");
            this._ResultDocument.AppendLine(string.Empty);

            this._ResultDocument.AppendLine("\tprivate string CreateDocument()");
            this._ResultDocument.AppendLine("\t{");
            this._ResultDocument.AppendLine("\t\tStringBuilder document = new StringBuilder();");
            this._ResultDocument.AppendLine(string.Empty);

            //用于在处理模板文档前进行自定义的处理。
            if (this.UseRuntimeHandler)
            {
                this._ResultDocument.AppendLine("\t\tthis.BeginCreateDocument(ref document);");
                this._ResultDocument.AppendLine(string.Empty);
            }

            // Template lines are separated by CRLF. The tag isolation above relies on this
            // separator.
            string[] lines = Regex.Split(templateString, "\r\n");

            int linesCount = lines.Length;
            int currLineNumber = 0;

            string line;
            string handleLine;
            bool isEndTag;

            //标记代码行
            foreach (string text in lines)
            {
                // A set Cancelled stops reading lines. The lines emitted so far stay, and the
                // footer and closing code are still written.
                if (this.Cancelled)
                {
                    break;
                }

                currLineNumber += 1;

                line = text;
                handleLine = text.Trim();

                // Blank lines produce no output and raise no progress event.
                if (handleLine.Length == 0)
                {
                    //不处理空内容行。
                    continue;
                }

                //判断该行是否是 C# 标记行或文本行。
                isEndTag = false;
                if (handleLine.StartsWith(this.TagStart))
                {
                    this.TagKind = TemplateTagKind.CSharp;
                }
                else if (handleLine.StartsWith(this.TagEnd))
                {
                    this.TagKind = TemplateTagKind.CSharp;

                    isEndTag = true;
                }
                else
                    this.TagKind = TemplateTagKind.Text;

                //通知不同的标记处理器进行处理。
                if (this.TagKind == TemplateTagKind.CSharp)
                {
                    // Inside a commentary block, only end tags go to the comment handler, which
                    // can leave the block. Every line in the block is emitted as a comment.
                    if (this.IsCommentary)
                    {
                        if (isEndTag)
                            this.TagHandlers["comment"].Process(this, ref line);

                        this.TagKind = TemplateTagKind.Comment;
                    }
                    else
                    {
                        // Every handler sees the line in turn. Each checks the trimmed text for
                        // its own tag and leaves other lines as they are.
                        foreach (ITagHandler handler in this.TagHandlers.Values)
                            handler.Process(this, ref line);
                    }
                }
                else
                {
                    if (this.IsCommentary)
                        this.TagKind = TemplateTagKind.Comment;
                }

                // Handlers may reduce a line to nothing, such as SwitchTag for closing case tags.
                // Such lines emit nothing.
                if (line.Trim().Length > 0)
                {
                    //去掉内部出理器标记的引导符。
                    if (line.StartsWith(_TempCommentaryPrefix))
                    {
                        // Replace removes every occurrence of the prefix in the line, not only the
                        // leading one.
                        line = line.Replace(_TempCommentaryPrefix, string.Empty);
                        this.TagKind = TemplateTagKind.Comment;
                    }

                    switch (this.TagKind)
                    {
                        case TemplateTagKind.Comment:
                            // Comments reach the generated code only when AutoRemoveCommentary is
                            // false.
                            if (!this.AutoRemoveCommentary)
                                this._ResultDocument.AppendLine(string.Format("{0}\t\t// {1}", this.IndentTabs, line));
                            break;
                        // Set by NewLineTag; the tag line itself becomes a blank line.
                        case TemplateTagKind.NewLine:
                            this._ResultDocument.AppendLine(string.Empty);
                            break;
                        case TemplateTagKind.CSharp:
                            // Handler output is written as it stands, and embedded CRLFs become
                            // separate lines.
                            this._ResultDocument.AppendLine(line);
                            break;
                        case TemplateTagKind.Text:
                            // Example: `<a href="x">` becomes `document.AppendLine("<a
                            // href=\"x\">");`.
                            this._ResultDocument.AppendLine(string.Format("{0}\t\tdocument.AppendLine(\"{1}\");", this.IndentTabs, line.Replace("\\", "\\\\").Replace("\"", "\\\"")));
                            break;
                    }
                }

                // Reports both the raw and the processed line, with the count of lines seen so
                // far.
                this.OnProgressChanged(this, text, line, linesCount, currLineNumber);
            }

            //在生成的文档的底部附加发布信息。
            this._ResultDocument.AppendLine(string.Format("\t\tdocument.AppendLine(\"<!-- Published at {0:yyyy-MM-dd HH:mm:ss}, Powered by {1} Version {2} Plus -->\");", this.ProcessTime, this.Application.Name, this.Application.Version));
            this._ResultDocument.AppendLine(string.Empty);

            // Both the stopwatch stop and the EndCreateDocument call share one blank line after
            // them, added only if at least one was emitted.
            if (this.UseStopwatch)
            {
                this._ResultDocument.AppendLine("\t\tthis.Runningwatch.Stop();");

                needsEmptyLine = true;
            }

            if (this.UseRuntimeHandler)
            {
                this._ResultDocument.AppendLine("\t\tthis.EndCreateDocument(ref document);");

                needsEmptyLine = true;
            }

            //在记录秒表之后返回空一行。
            if (needsEmptyLine)
            {
                this._ResultDocument.AppendLine(string.Empty);
                needsEmptyLine = false;
            }

            this._ResultDocument.AppendLine("\t\treturn document.ToString();");

            this._ResultDocument.AppendLine("\t}");

            this._ResultDocument.AppendLine(string.Empty);
            this._ResultDocument.AppendLine("</script>");

            //还原代码中的转义字符串。
            this._ResultDocument.Replace(this._TempCommentaryPrefix, "// ");

            // Escaping a text line turned FIX`"` into FIX`\"` and FIX`\` into FIX`\\`. These two
            // replacements make them a bare quote and a bare backslash again in the generated
            // code.
            this._ResultDocument.Replace(string.Format("{0}\\\"", this.TempFixString), "\"");
            this._ResultDocument.Replace(string.Format("{0}\\\\", this.TempFixString), "\\");

            // Turns the protected forms of escaped bindings back into literal `{$...$}` and
            // `{#...#}` text, without the escaping backslash.
            this._ResultDocument.Replace(string.Format("*{0}$", this.TempFixString), "{$").Replace(string.Format("${0}*", this.TempFixString), "$}");
            this._ResultDocument.Replace(string.Format("*{0}#", this.TempFixString), "{#").Replace(string.Format("#{0}*", this.TempFixString), "#}");

            // AfterProcess gets the field by reference and may replace the builder itself.
            if (this.ProcessHandler != null)
                this.ProcessHandler.AfterProcess(this, ref this._ResultDocument);

            this._Processed = true;

            this.OnCompleted(this);
        }

        #endregion

        #region 公共成员

        /// <summary>
        /// 分析并处理模板字符串内容。
        /// </summary>
        public override void Process()
        {
            this._Process();
        }

        /// <summary>
        /// 添加运行时所使用的名称空间。
        /// </summary>
        /// <param name="namespace">要添加的名称空间。</param>
        public override void AddNamespace(string @namespace)
        {
            // Repeats are ignored. Order does not matter, since _Process sorts namespaces when
            // writing them.
            if (!this._Namespaces.Contains(@namespace))
                this._Namespaces.Add(@namespace);
        }

        /// <summary>
        /// 获取由模板引擎解析生成的文档。
        /// </summary>
        public override StringBuilder ResultDocument
        {
            get
            {
                // Creates the builder on first read, so later calls return the same instance.
                if (this._ResultDocument == null)
                    this._ResultDocument = new StringBuilder();

                return this._ResultDocument;
            }
            protected set
            {
                this._ResultDocument = value;
            }
        }

        /// <summary>
        /// 获取模板引擎实现的产品名称。
        /// </summary>
        public override string ProductName
        {
            get
            {
                return "网鸟Asp.Net模板引擎";
            }
        }

        /// <summary>
        /// 获取模板引擎的名称。
        /// </summary>
        public override string Name
        {
            get
            {
                return "AspxTemplateEngine";
            }
        }

        /// <summary>
        /// 获取模板引擎的说明。
        /// </summary>
        public override string Description
        {
            get
            {
                return "基于网鸟Asp.Net模板引擎模型提供了针对.aspx文档模板处理的实现。";
            }
        }

        #endregion
    }
}
