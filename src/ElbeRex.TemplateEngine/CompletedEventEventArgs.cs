/*
 * Delivers the outcome of processing one template to completion subscribers: file name, template
 * text and the builder holding the generated class code. The SDE-related properties can be
 * assigned only from within this assembly, after construction.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ElbeRex.TemplateEngine
{
    [ComVisible(true)]
    public delegate void CompletedEventHandler(
        object sender,
        CompletedEventEventArgs e);

    [Serializable]
    [ComVisible(true)]
    public sealed class CompletedEventEventArgs : EventArgs
    {

        public CompletedEventEventArgs(string fileName, string templateString, StringBuilder resultDocument)
            : base()
        {
            this.FileName = fileName;
            this.TemplateString = templateString;
            // The builder is stored as the very reference passed in, so edits a handler makes
            // through ResultDocument appear in the caller's builder.
            this.ResultDocument = resultDocument;
        }

        public string FileName { get; private set; }

        /// <summary>
        /// 指示是否处于动静态输出模式下
        /// </summary>
        public bool UseSDE { get; internal set; }

        /// <summary>
        /// 静态文件名称, 如仅输出动态内容, 该字段不被填充
        /// </summary>
        public string StaticFileName { get; internal set; }

        /// <summary>
        /// 动态文件名称, 如仅输出静态内容, 该字段不被填充
        /// </summary>
        public string DynamicFileName { get; internal set; }

        public string TemplateString { get; private set; }

        /// <summary>
        /// 结果文档, 即生成类的代码
        /// </summary>
        public StringBuilder ResultDocument { get; private set; }

    }
}
