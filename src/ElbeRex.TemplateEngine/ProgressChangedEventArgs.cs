/*
 * Records one step of template processing: the file, the template text, the original and processed
 * code, and the position within the line count. Progress is computed once in the constructor, and
 * the SDE-related properties can be assigned only from within this assembly.
 */
using System;
using System.Runtime.InteropServices;

namespace ElbeRex.TemplateEngine
{
    [Serializable]
    [ComVisible(true)]
    public sealed class ProgressChangedEventArgs : EventArgs
    {

        public ProgressChangedEventArgs(string fileName, string templateString, string originalCode, string processedCode, int lineCount, int lineNumber)
            : base()
        {
            this.FileName = fileName;
            this.TemplateString = templateString;
            this.OriginalCode = originalCode;
            this.ProcessedCode = processedCode;
            this.LineCount = lineCount;
            this.LineNumber = lineNumber;
            if (LineCount == 0)
                Progress = 0;
            else
                Progress = (double)LineNumber / LineCount;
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
        public string OriginalCode { get; private set; }
        public string ProcessedCode { get; private set; }

        public int LineCount { get; private set; }
        public int LineNumber { get; private set; }
        public double Progress { get; private set; }
    }
}
