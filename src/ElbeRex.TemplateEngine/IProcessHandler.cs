using System;
using System.Text;

namespace ElbeRex.TemplateEngine
{
    /// <summary>
    /// 模板标记预处理接口
    /// </summary>
    public interface IProcessHandler
    {
        /// <summary>
        /// 会在每开始处理一目标模板后被触发
        /// </summary>
        void BeforeProcess(TemplateEngineProvider manager, ref string templateString);

        /// <summary>
        /// 会在每结束处理一目标模板后被触发<para/>
        /// 可使用返回值StringBuilder对象将生成的类的代码进行二次处理, 如添加自定义代码
        /// </summary>
        void AfterProcess(TemplateEngineProvider manager, ref StringBuilder resultDocument);
    }

    /// <summary>
    /// 模板引擎运行时相关处理接口
    /// </summary>
    public interface IRuntimeHandler
    {
        /// <summary>
        /// 会在创建生成类的代码之前被触发<para/>
        /// 可使用返回值StringBuilder对象将生成的类的代码进行二次处理(在已结束创建生成类的代码之前), 如添加自定义代码
        /// </summary>
        void BeginCreateDocument(ref StringBuilder document);

        /// <summary>
        /// 会在创建生成类的代码之后被触发<para/>
        /// 可使用返回值StringBuilder对象将生成的类的代码进行二次处理(在已结束创建生成类的代码之后), 如添加自定义代码
        /// </summary>
        void EndCreateDocument(ref StringBuilder document);
    }

    /// <summary>
    /// 动静分离输出前相关处理接口
    /// </summary>
    public interface ISDEHandler
    {
        /// <summary>
        /// 执行动静分离输出前相关处理<para/>
        /// 返回值表示是使用模拟的User-Agent(true)还是真实的User-Agent(false)来执行请求
        /// </summary>
        bool ExecuteSDE();

        /// <summary>
        /// 更新静态文件（如Asp.Net环境需设置该值）
        /// </summary>
        void UpdateStaticFile(string document);


        /// <summary>
        /// The interface gives no summary for these two. It only requires that implementers allow
        /// both reading and replacing them.
        /// </summary>
        Encoding TextEncoding { get; set; }

        TimeSpan ExpirationTime { get; set; }

        /// <summary>
        /// 动静分离输出模式时需手动设置该值
        /// </summary>
        string StaticFileName { get; set; }

        /// <summary>
        /// 动静分离输出模式时可以设置该值, 以生成自定义文件名的动态模板类, 如未设置则自动命名
        /// </summary>
        string DynamicFileName { get; set; }
    }
}
