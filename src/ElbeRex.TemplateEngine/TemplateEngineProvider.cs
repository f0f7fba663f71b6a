/*
 * Base class for a template engine that reads a template file, expands included files, and turns
 * prefixed tags into C# code through a table of tag handlers. The constructor does all setup in a
 * fixed order: it validates the file, sets encoding, prefix and paths, builds TagStart and TagEnd,
 * registers the handlers and static variables, adds a namespace and stores the expanded template
 * in _TemplateString. Derived classes supply Process and the abstract processing steps. Tag
 * handlers read IndentTabs and adjust the shared TagIndent as they open and close blocks. Save
 * runs Process lazily under a lock and writes ResultDocument, while the two events report progress
 * and completion with the SDE and file name settings copied in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace ElbeRex.TemplateEngine
{
    /// <summary>
    /// 模板引擎提供程序。
    /// </summary>
    public abstract class TemplateEngineProvider
    {
        /// <summary>
        /// 临时修正字符串。
        /// </summary>
        private string _TempFixString = String.Empty;

        /// <summary>
        /// 换行标签。
        /// </summary>
        private string _NewLineTag = String.Empty;

        /// <summary>
        /// 临时注释符前缀。
        /// </summary>
        private string __TempCommentaryPrefix = String.Empty;

        private bool _AutoRemoveCommentary;
        private ApplicationInfo _Application;
        /// <summary>
        /// Output builder. The constructor creates it empty and Save writes its text to disk.
        /// </summary>
        private StringBuilder _ResultDocument;
        private string _TagPrefix;
        private string _FileName;
        private string _RootPath;
        private string _ApplicationPath;
        private string _Inherits;
        private string _TagStart;
        private string _TagEnd;
        /// <summary>
        /// Current nesting depth shared with every tag handler through the TagIndent property.
        /// IndentTabs converts it into leading tabs.
        /// </summary>
        private int _TagIndent;
        /// <summary>
        /// The constructor sets this to 20. This class only stores the limit and never compares
        /// against it.
        /// </summary>
        private int _MaxNestting;
        private Encoding _TextEncoding;
        /// <summary>
        /// Starts out holding only the template file's own path.
        /// </summary>
        private List<string> _Files;
        /// <summary>
        /// Stamped with DateTime.Now when the instance is constructed.
        /// </summary>
        private DateTime _ProcessTime;
        private IProcessHandler _ProcessHandler;
        /// <summary>
        /// Keyed by tag name with case-insensitive, current-culture comparison.
        /// </summary>
        private ElbeRexDictionary<string, ITagHandler> _TagHandlers;
        /// <summary>
        /// Name-to-text table filled once in the constructor. Each value is a string snapshot taken
        /// at that moment.
        /// </summary>
        private ElbeRexDictionary<string, string> _StaticVariables;
        private TemplateTagKind _TagKind;
        /// <summary>
        /// Reset to false by the constructor and set to true only by Cancel.
        /// </summary>
        private bool _Cancelled;
        private bool _UseSDE;
        private bool _UseStopwatch;
        private bool _UseRuntimeHandler;
        private bool _IsCommentary;
        /// <summary>
        /// Copied into the arguments of both events, along with _DynamicFileName and _UseSDE.
        /// </summary>
        private string _StaticFileName;
        private string _DynamicFileName;

        /// <summary>
        /// 保存当前嵌套次数。
        /// </summary>
        protected int _TempNestting = 0;

        /// <summary>
        /// 模板字符串。
        /// </summary>
        protected string _TemplateString = String.Empty;

        /// <summary>
        /// 名称空间。
        /// </summary>
        protected List<string> _Namespaces = new List<string>();

        /// <summary>
        /// 指示是否已经处理。
        /// </summary>
        protected bool _Processed = false;

        /// <summary>
        /// 重要代码。
        /// </summary>
        protected ElbeRexDictionary<int, string> _Important = new ElbeRexDictionary<int, string>();

        /// <summary>
        /// 正则表达式选项。
        /// </summary>
        public readonly RegexOptions RegexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline;

        /// <summary>
        /// 在处理进度改变时发生。
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// 在处理完成时发生。
        /// </summary>
        public event CompletedEventHandler Completed;

        /// <summary>
        /// 解析外嵌文件。
        /// </summary>
        /// <param name="text">模板源代码。</param>
        /// <param name="path">当前目录。</param>
        /// <returns>返回解析后的模板源代码。</returns>
        protected abstract string _ProcessSSI(string text, string path);

        /// <summary>
        /// 处理名称空间。
        /// </summary>
        /// <param name="templateString">模板字符串。</param>
        protected abstract void ProcessNamespace(ref string templateString);

        /// <summary>
        /// 处理重要代码。
        /// </summary>
        /// <param name="templateString">模板字符串。</param>
        protected abstract void ProcessImportant(ref string templateString);

        /// <summary>
        /// 处理模板设置。
        /// </summary>
        /// <param name="templateString">模板字符串。</param>
        protected abstract void ProcessSettings(ref string templateString);

        /// <summary>
        /// 处理静态预设变量。
        /// </summary>
        /// <param name="templateString">模板字符串。</param>
        protected abstract void ProcessStaticVariable(ref string templateString);

        /// <summary>
        /// 处理模板标签。
        /// </summary>
        /// <param name="templateString">模板字符串。</param>
        protected abstract void ProcessLabel(ref string templateString);

        /// <summary>
        /// 处理静态模板标签。
        /// </summary>
        /// <param name="templateString">模板字符串。</param>
        protected abstract void ProcessStaticLabel(ref string templateString);

        /// <summary>
        /// 添加名称空间。
        /// </summary>
        /// <param name="namespace">要添加的名称空间。</param>
        public abstract void AddNamespace(string @namespace);

        /// <summary>
        /// 处理模板。
        /// </summary>
        public abstract void Process();

        /// <summary>
        /// 初始化 ElbeRex.TemplateEngine.TemplateEngineProvider 类的新实例。
        /// </summary>
        /// <param name="fileName">要处理的模板文件名。</param>
        /// <param name="applicationPath">模板根目录。</param>
        /// <param name="application">发布此 ElbeRex.TemplateEngine 的程序。</param>
        public TemplateEngineProvider(string fileName, string applicationPath, ApplicationInfo application)
            : this(fileName, Encoding.UTF8, "mte", applicationPath, application)
            // 使用缺省的模板标记前缀和文本编码初始化一个 ElbeRex.TemplateEngine.TemplateEngineProvider 对象。
        {
        }

        /// <summary>
        /// 初始化 ElbeRex.TemplateEngine.TemplateEngineProvider 类的新实例并指定模板标签前缀。
        /// </summary>
        /// <param name="fileName">要处理的模板文件名。</param>
        /// <param name="tagPrefix">模板标签前缀，如果为 null 则自动使用 mte。</param>
        /// <param name="applicationPath">模板根目录。</param>
        /// <param name="application">发布此 ElbeRex.TemplateEngine 的程序。</param>
        public TemplateEngineProvider(string fileName, string tagPrefix, string applicationPath, ApplicationInfo application)
            : this(fileName, Encoding.UTF8, tagPrefix, applicationPath, application)
            // 使用缺省的文本编码初始化一个 ElbeRex.TemplateEngine.TemplateEngineProvider 对象。
        {
        }

        /// <summary>
        /// 初始化 ElbeRex.TemplateEngine.TemplateEngineProvider 类的新实例。
        /// </summary>
        /// <param name="fileName">要处理的模板文件名。</param>
        /// <param name="encoding">模板文件和输出文件的文本编码。</param>
        /// <param name="tagPrefix">模板标签前缀，如果为 null 则自动使用 mte。</param>
        /// <param name="applicationPath">模板根目录。</param>
        /// <param name="application">发布此 ElbeRex.TemplateEngine 的程序。</param>
        public TemplateEngineProvider(string fileName, Encoding encoding, string tagPrefix, string applicationPath, ApplicationInfo application)
        {
            // 检查文件是否存在。
            if (!File.Exists(fileName))
                throw new FileNotFoundException("fileName", "指定的文件未找到。");

            // 如果模板标记前缀为空则使用mte，否则使用参数指定的值。
            if (String.IsNullOrEmpty(tagPrefix)) tagPrefix = "mte";

            // The order of the following assignments matters. Application, TagPrefix and the paths
            // must be set before the handler table, static variables and include expansion below
            // read them.
            MaxNestting = 20; // 最大嵌套20次。
            ProcessTime = DateTime.Now;
            Cancelled = false;
            ResultDocument = new StringBuilder();
            // A caller passing ApplicationInfo.Empty gets the built-in ApplicationInfo.ElbeRex
            // value instead, so the Application static variables are read from a populated object.
            Application = application == ApplicationInfo.Empty ? ApplicationInfo.ElbeRex : application;
            TextEncoding = encoding;
            TagPrefix = tagPrefix;
            FileName = fileName;
            // RootPath is the template's own directory and is passed to _ProcessSSI as the base
            // directory for included files.
            RootPath = Path.GetDirectoryName(FileName);
            // This check runs after the file existence check, so a missing file is reported first
            // even when applicationPath is also empty.
            if (String.IsNullOrEmpty(applicationPath)) throw new ArgumentNullException("applicationPath", "指定的模板根目录无效。");
            // All trailing separators are trimmed and exactly one is added back. With a backslash
            // separator, C:\site\\ and C:\site both become C:\site\.
            applicationPath = applicationPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            ApplicationPath = applicationPath;
            Files = new List<string>();
            Files.Add(FileName);
            // The template is read with TextEncoding, the same encoding Save uses when writing the
            // result.
            string text = File.ReadAllText(fileName, TextEncoding);
            // An empty file is rejected here, so _ProcessSSI is never handed an empty template.
            if (String.IsNullOrEmpty(text))
                throw new ArgumentNullException("templateString", "指定的模板源代码为空。");

            // 初始化模板约定。
            TagStart = String.Format("<{0}:", TagPrefix);
            // TagStart and TagEnd must be in place before any handler runs. With the prefix mte
            // they are <mte: and </mte:, which handlers join with names such as do> or try>.
            TagEnd = String.Format("</{0}:", TagPrefix);

            // 初始化模板标签处理程序。
            _InitTagHandlers();

            // 初始化模板引擎静态预设变量。
            _InitStaticVariables();

            // 最后添加名称空间 ElbeRex.TemplateEngine。
            AddNamespace("ElbeRex.TemplateEngine");

            // 解析外嵌文件，并传递给_TemplateString永久保存，因为外嵌文件不会改变。
            _TemplateString = _ProcessSSI(text, RootPath).Replace("\r\n\r\n", "\r\n");
        }

        /// <summary>
        /// 初始化模板标签处理程序。
        /// </summary>
        private void _InitTagHandlers()
        {
            // Lookups ignore case under the current culture, so Break or BREAK finds the same
            // handler as break.
            TagHandlers = new ElbeRexDictionary<string, ITagHandler>(StringComparer.CurrentCultureIgnoreCase);
            // The shown handlers hold no fields and keep all their state, such as TagIndent, in
            // the provider passed to Process. One instance per tag name can therefore be reused
            // for every line.
            TagHandlers.Add("break", new Tags.BreakTag(), true);
            TagHandlers.Add("comment", new Tags.CommentTag(), true);
            TagHandlers.Add("continue", new Tags.ContinueTag(), true);
            TagHandlers.Add("do", new Tags.DoTag(), true);
            TagHandlers.Add("foreach", new Tags.ForEachTag(), true);
            // for and foreach are distinct entries even though one name is a prefix of the other.
            TagHandlers.Add("for", new Tags.ForTag(), true);
            TagHandlers.Add("goto", new Tags.GotoTag(), true);
            TagHandlers.Add("if", new Tags.IfTag(), true);
            TagHandlers.Add("lock", new Tags.LockTag(), true);
            TagHandlers.Add("newline", new Tags.NewLineTag(), true);
            TagHandlers.Add("return", new Tags.ReturnTag(), true);
            TagHandlers.Add("switch", new Tags.SwitchTag(), true);
            TagHandlers.Add("throw", new Tags.ThrowTag(), true);
            TagHandlers.Add("try", new Tags.TryTag(), true);
            TagHandlers.Add("using", new Tags.UsingTag(), true);
            TagHandlers.Add("var", new Tags.VarTag(), true);
            TagHandlers.Add("while", new Tags.WhileTag(), true);
        }

        /// <summary>
        /// 初始化模板引擎静态预设变量。
        /// </summary>
        private void _InitStaticVariables()
        {
            StaticVariables = new ElbeRexDictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
            // ToString and the product properties are virtual, and this method runs inside the
            // base constructor. Overrides in a derived class therefore execute before that class's
            // own constructor body has run.
            StaticVariables.Add("TemplateEngine", ToString(), true);
            StaticVariables.Add("TemplateEngine.ProductName", ProductName, true);
            StaticVariables.Add("TemplateEngine.Name", Name, true);
            StaticVariables.Add("TemplateEngine.Description", Description, true);
            StaticVariables.Add("TemplateEngine.Author", Author, true);
            StaticVariables.Add("TemplateEngine.Version", Version.ToString(), true);
            // Dates are stored as 24-hour text with seconds, following the yyyy-MM-dd HH:mm:ss
            // pattern.
            StaticVariables.Add("TemplateEngine.ProductDate", ProductDate.ToString("yyyy-MM-dd HH:mm:ss"), true);
            StaticVariables.Add("TemplateEngine.HomePage", HomePage, true);
            StaticVariables.Add("TemplateEngine.SupportPage", SupportPage, true);
            StaticVariables.Add("TemplateEngine.CopyrightHolder", CopyrightHolder, true);
            // These entries read the Application value assigned earlier in the constructor, so
            // that assignment must stay before this call.
            StaticVariables.Add("Application", Application.ToString(), true);
            StaticVariables.Add("Application.Author", Application.Author, true);
            StaticVariables.Add("Application.CopyrightHolder", Application.CopyrightHolder, true);
            StaticVariables.Add("Application.Guid", Application.Guid.ToString(), true);
            StaticVariables.Add("Application.HomePage", Application.HomePage, true);
            StaticVariables.Add("Application.ProductDate", Application.ProductDate.ToString("yyyy-MM-dd HH:mm:ss"), true);
            StaticVariables.Add("Application.Name", Application.Name, true);
            StaticVariables.Add("Application.ProductName", Application.ProductName, true);
            StaticVariables.Add("Application.Version", Application.Version.ToString(), true);
            StaticVariables.Add("Application.SupportPage", Application.SupportPage, true);
        }

        /// <summary>
        /// 引发 ElbeRex.TemplateEngine.TemplateEngineProvider.Completed 事件。
        /// </summary>
        /// <param name="sender">事件源。</param>
        protected void OnCompleted(object sender)
        {
            // The event is raised only when a handler is attached. Otherwise nothing is built and
            // the call does nothing.
            if (Completed != null)
            {
                CompletedEventEventArgs e = new CompletedEventEventArgs(FileName, TemplateString, ResultDocument);
                // The SDE flag and both file names are read at raise time, so handlers see the
                // values current when the event fires.
                e.UseSDE = this.UseSDE;
                e.DynamicFileName = this.DynamicFileName;
                e.StaticFileName = this.StaticFileName;
                Completed(sender, e);
            }
        }

        /// <summary>
        /// 引发 ElbeRex.TemplateEngine.TemplateEngineProvider.ProgressChanged 事件。
        /// </summary>
        /// <param name="sender">事件源。</param>
        /// <param name="originalCode">原始代码。</param>
        /// <param name="processedCode">已处理的代码。</param>
        /// <param name="lineCount">总行数。</param>
        /// <param name="lineNumber">当前行号。</param>
        protected void OnProgressChanged(object sender, string originalCode, string processedCode, int lineCount, int lineNumber)
        {
            // lineCount and lineNumber come straight from the caller; this method neither computes
            // nor checks them.
            if (ProgressChanged != null)
            {
                ProgressChangedEventArgs e = new ProgressChangedEventArgs(FileName, TemplateString, originalCode, processedCode, lineCount, lineNumber);
                e.UseSDE = this.UseSDE;
                e.DynamicFileName = this.DynamicFileName;
                e.StaticFileName = this.StaticFileName;
                ProgressChanged(sender, e);
            }
        }

        /// <summary>
        /// 强制取消模板操作。
        /// </summary>
        public void Cancel()
        {
            // This only sets the flag. It does not interrupt a running Process by itself, and
            // nothing in this class clears it again.
            Cancelled = true;
        }

        /// <summary>
        /// 创建模板引擎注释符。
        /// </summary>
        /// <param name="keywords">关键字。</param>
        /// <param name="length">要生成的总长度。</param>
        /// <returns>返回生成的字符串。</returns>
        public virtual string CreateCommentaryLine(string keywords, int length)
        {
            // Length is counted in bytes of Encoding.Default rather than characters, plus 2 for
            // the spaces on either side of the keywords.
            int curLength = Encoding.Default.GetByteCount(keywords) + 2;
            // Example with keywords abc (one byte per letter) and length 20: curLength is 5 and
            // len is 7, so 7 dashes go on the left and 20 - 5 - 7 = 8 dashes on the right, giving
            // a 20-character line.
            int len = (length - curLength) / 2;
            len = len < 0 ? 0 : len;
            // PadLeft never shortens the single-dash string, so a computed count of 0 or 1 still
            // yields one dash. A keyword longer than length therefore still gets a dash on each
            // side, and the line exceeds length. The result is wrapped in line breaks and starts
            // with _TempCommentaryPrefix.
            return String.Format("\r\n{0}{1} {2} {3}\r\n", _TempCommentaryPrefix, "-".PadLeft(len, '-'), keywords, "-".PadLeft(Math.Max(0, length - curLength - len), '-'));
        }

        /// <summary>
        /// 将处理得到的结果保存到指定的文件中。
        /// </summary>
        /// <param name="fileName">要保存的文件名。</param>
        public void Save(string fileName)
        {
            // Locking on the instance makes concurrent Save calls on the same provider run one at
            // a time.
            lock (this)
            {
                // Process runs here only while _Processed is false. Whether a second Save
                // reprocesses the template depends on Process setting that flag.
                if (!_Processed) Process();

                // The output uses TextEncoding, the same encoding the template was read with.
                File.WriteAllText(fileName, ResultDocument.ToString(), TextEncoding);
            }
        }

        /// <summary>
        /// 输出模板引擎的信息。
        /// </summary>
        /// <returns>返回格式化的模板引擎信息。</returns>
        public override string ToString()
        {
            // This text becomes the TemplateEngine static variable, so overriding ProductName or
            // Version changes that value too.
            return String.Format("{0} Version {1}", ProductName, Version);
        }

        #region Properties

        /// <summary>
        /// 自动删除模板引擎注释符。
        /// </summary>
        internal bool AutoRemoveCommentary
        {
            get { return this._AutoRemoveCommentary; }
            set { this._AutoRemoveCommentary = value; }
        }

        /// <summary>
        /// 临时注释符前缀。
        /// </summary>
        protected string _TempCommentaryPrefix
        {
            get
            {
                // Built lazily from TempFixString and cached. The TempFixString setter clears the
                // cache, so the next read rebuilds it from the new value.
                if (String.IsNullOrEmpty(__TempCommentaryPrefix))
                    __TempCommentaryPrefix = String.Format("// {0}CommentaryLine", TempFixString);
                return __TempCommentaryPrefix;
            }
        }

        /// <summary>
        /// 获取发布此 ElbeRex.TemplateEngine 的程序信息。
        /// </summary>
        public ApplicationInfo Application
        {
            get { return _Application; }
            private set { this._Application = value; }
        }

        /// <summary>
        /// 获取当前已经分析和处理后的模板字符串。
        /// </summary>
        public string TemplateString
        {
            get
            {
                // Holds the template after include expansion and blank-line collapsing. Because
                // the field is protected, derived classes can replace it during processing.
                return _TemplateString;
            }
        }

        /// <summary>
        /// 获取处理模板后的结果输出集合。
        /// </summary>
        public virtual StringBuilder ResultDocument
        {
            get { return _ResultDocument; }
            protected set { _ResultDocument = value; }
        }

        /// <summary>
        /// 获取或设置模板标记前缀。
        /// </summary>
        public string TagPrefix
        {
            // The setter is private, so the prefix stays fixed after construction. This keeps the
            // cached NewLineTag consistent with it.
            get { return _TagPrefix; }
            private set { this._TagPrefix = value; }
        }

        /// <summary>
        /// 获取当前处理的文件路径。
        /// </summary>
        public string FileName
        {
            get { return _FileName; }
            private set { this._FileName = value; }
        }

        /// <summary>
        /// 获取当前处理的文件的当前目录。
        /// </summary>
        public string RootPath
        {
            get { return _RootPath; }
            private set { this._RootPath = value; }
        }

        /// <summary>
        /// 获取虚拟路径根目录。
        /// </summary>
        public string ApplicationPath
        {
            get { return _ApplicationPath; }
            private set { this._ApplicationPath = value; }
        }

        /// <summary>
        /// 获取或设置与 MTE 文件关联的类名称。
        /// </summary>
        public string Inherits
        {
            get { return _Inherits; }
            set { this._Inherits = value; }
        }

        /// <summary>
        /// 模板标记起始约定(如<mte:)。
        /// </summary>
        public string TagStart
        {
            // Handlers test lines with StartsWith or equality against TagStart but build their
            // regex from TagPrefix. If this is set, it must still name the same prefix, or no
            // handler will rewrite the line.
            get { return _TagStart; }
            set { this._TagStart = value; }
        }

        /// <summary>
        /// 模板标记结束约定(如</mte:)。
        /// </summary>
        public string TagEnd
        {
            get { return this._TagEnd; }
            set { this._TagEnd = value; }
        }

        /// <summary>
        /// 获取或设置当前处理的模板标签的嵌套次数。
        /// </summary>
        public int TagIndent
        {
            // Handlers raise this on opening tags and lower it on closing tags. An unbalanced
            // template leaves it above zero or below it, and IndentTabs treats any value of zero
            // or less as no indentation.
            get { return this._TagIndent; }
            set { this._TagIndent = value; }
        }

        /// <summary>
        /// 获取或设置最大嵌套次数。
        /// </summary>
        public int MaxNestting
        {
            get { return this._MaxNestting; }
            set { this._MaxNestting = value; }
        }

        /// <summary>
        /// 获取当前模板文件和当前输出的文本编码。
        /// </summary>
        public Encoding TextEncoding
        {
            get { return this._TextEncoding; }
            private set { this._TextEncoding = value; }
        }

        /// <summary>
        /// 获取搜索模板时包含的文件名集合。
        /// </summary>
        public List<string> Files
        {
            get { return this._Files; }
            private set { this._Files = value; }
        }

        /// <summary>
        /// 获取模板引擎开始处理的时间。
        /// </summary>
        public DateTime ProcessTime
        {
            get { return this._ProcessTime; }
            protected set { this._ProcessTime = value; }
        }

        /// <summary>
        /// 获取当前进程处理程序。
        /// </summary>
        public IProcessHandler ProcessHandler
        {
            get { return _ProcessHandler; }
            set { this._ProcessHandler = value; }
        }

        /// <summary>
        /// 获取模板标签处理程序列表。
        /// </summary>
        public ElbeRexDictionary<string, ITagHandler> TagHandlers
        {
            get { return this._TagHandlers; }
            protected set { this._TagHandlers = value; }
        }

        /// <summary>
        /// 获取模板引擎静态预设变量。当标签内使用 private、protected、public 等关键字，或在标签外使用 using 等关键字直接定义变量时，变量名不要使用本集合内的名称。
        /// </summary>
        public ElbeRexDictionary<string, string> StaticVariables
        {
            get { return _StaticVariables; }
            protected set { _StaticVariables = value; }
        }

        /// <summary>
        /// 获取或设置模板标签的类型。
        /// </summary>
        public TemplateTagKind TagKind
        {
            get { return this._TagKind; }
            set { this._TagKind = value; }
        }

        /// <summary>
        /// 获取或设置模板引擎是否已经取消。
        /// </summary>
        public bool Cancelled
        {
            // The setter is protected, so outside code can only set this through Cancel.
            get { return this._Cancelled; }
            protected set { this._Cancelled = value; }
        }

        /// <summary>
        /// 获取或设置是否启用 SDE 功能。
        /// </summary>
        public bool UseSDE
        {
            get { return this._UseSDE; }
            set { this._UseSDE = value; }
        }

        /// <summary>
        /// 获取或设置是否统计模板标签保存到的动态代码集合和静态代码集合中的代码数量。这个属性必须在模型创建之前配置。
        /// </summary>
        public bool UseStopwatch
        {
            get { return this._UseStopwatch; }
            set { this._UseStopwatch = value; }
        }

        /// <summary>
        /// 获取或设置是否启用直接输出(突破.Net1.0的瓶径)。
        /// </summary>
        public bool UseRuntimeHandler
        {
            get { return this._UseRuntimeHandler; }
            set { this._UseRuntimeHandler = value; }
        }

        /// <summary>
        /// 指示当前行是否是模板引擎的注释行。
        /// </summary>
        /// <remarks>
        /// 这个属性在处理后为实例变量。
        /// </remarks>
        public bool IsCommentary
        {
            get { return this._IsCommentary; }
            // Only code in the same assembly can change this flag.
            internal set { this._IsCommentary = value; }
        }

        /// <summary>
        /// 获取一个值，表示当前静态代码的的存储文件名。
        /// </summary>
        public string StaticFileName
        {
            get { return this._StaticFileName; }
            set { this._StaticFileName = value; }
        }

        /// <summary>
        /// 获取一个值，表示当前动态代码的的存储文件名。
        /// </summary>
        public string DynamicFileName
        {
            get { return this._DynamicFileName; }
            set { this._DynamicFileName = value; }
        }

        /// <summary>
        /// 计算缩进制表符。
        /// </summary>
        public string IndentTabs
        {
            get
            {
                // Padding a one-tab string to TagIndent gives exactly TagIndent tabs: TagIndent 3
                // gives three tabs, while 0 or a negative value gives an empty string. Handlers
                // add two more tabs, so a break at depth 1 is written after three tabs.
                string tabs = "\t";
                if (TagIndent > 0)
                    tabs = tabs.PadLeft(TagIndent, '\t');
                else
                    tabs = String.Empty;
                return tabs;
            }
        }

        /// <summary>
        /// 获取或设置模板标签中出现的，用来替换C#代码和模板引擎标签的临时修正字符串，注意修改后 TemplateEngineProvider 会自动刷新 _TempCommentaryPrefix 编辑字段。
        /// </summary>
        public string TempFixString
        {
            get
            {
                // The backing field starts empty, so the first read installs the built-in marker.
                // Any null value, or one of 16 characters or fewer, is replaced the same way.
                if (_TempFixString == null || _TempFixString.Length <= 16)
                    _TempFixString = "<!-- ElbeRex.TemplateEngine -->";
                return _TempFixString;
            }
            set
            {
                // The setter applies the same limit as the getter: the value must be longer than
                // 16 characters, or an ArgumentException is thrown.
                if (value == null || value.Length <= 16)
                    throw new ArgumentException("TempFixString", "临时修正字符串不能为空，且长度必须大于或等于16。");
                _TempFixString = value;
                // Clearing the cached prefix forces _TempCommentaryPrefix to rebuild from the new
                // value on its next read.
                __TempCommentaryPrefix = String.Empty;
            }
        }

        /// <summary>
        /// 获取烘好的换行标签。
        /// </summary>
        public string NewLineTag
        {
            get
            {
                // Built on first read and cached. With the prefix mte it is a line holding only
                // <mte:newline />, and since TagPrefix cannot change after construction, the
                // cached value stays valid.
                if (String.IsNullOrEmpty(_NewLineTag))
                    _NewLineTag = String.Format("\r\n<{0}:newline />\r\n", TagPrefix);
                return _NewLineTag;
            }
        }

        /// <summary>
        /// 获取模板引擎的名称。
        /// </summary>
        public virtual string ProductName
        {
            // This and the following product properties are virtual so derived engines can report
            // their own values. The constructor copies each of them into StaticVariables.
            get { return "云雀Asp.Net模板引擎提供程序"; }
        }

        /// <summary>
        /// 获取模板引擎的名称（英文）。
        /// </summary>
        /// <example>
        /// <![CDATA[$<Template Name="<mte:TemplateEngine.Name />" />$]]>
        /// </example>
        public virtual string Name
        {
            get { return "TemplateEngineProvider"; }
        }

        /// <summary>
        /// 获取模板引擎的说明。
        /// </summary>
        public virtual string Description
        {
            get { return "提供了针对云雀Asp.Net模板引擎模型的基实现。"; }
        }

        /// <summary>
        /// 获取模板引擎的作者信息。
        /// </summary>
        public virtual string Author
        {
            get { return "Sample Author"; }
        }

        /// <summary>
        /// 获取模板引擎当前使用的版本信息。
        /// </summary>
        public virtual Version Version
        {
            // Version and ProductDate come from Global rather than being defined in this class.
            get { return Global.Version; }
        }

        /// <summary>
        /// 获取模板引擎的发布日期。
        /// </summary>
        public virtual DateTime ProductDate
        {
            get { return Global.ProductDate; }
        }

        /// <summary>
        /// 获取模板引擎的官方首页。
        /// </summary>
        public virtual string HomePage
        {
            get { return "http://www.templates.example/"; }
        }

        /// <summary>
        /// 获取模板引擎的技术支持页面。
        /// </summary>
        public virtual string SupportPage
        {
            get { return "http://bbs.templates.example/"; }
        }

        /// <summary>
        /// 获取版权持有人。
        /// </summary>
        public virtual string CopyrightHolder
        {
            get { return "示例工作室 云雀IT技术论坛"; }
        }

        #endregion
    }
}
