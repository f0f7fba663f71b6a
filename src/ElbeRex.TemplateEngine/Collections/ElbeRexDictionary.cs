using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ElbeRex.TemplateEngine
{
    /// <summary>
    /// 表示键影射表示。
    /// </summary>
    /// <typeparam name="TKey">字典中的项的类型。</typeparam>
    /// <typeparam name="TValue">字典中的项的类型。</typeparam>
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Count = {Count}")]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ElbeRexDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// 保护的键。
        /// </summary>
        private List<TKey> _ProtectedKeys = new List<TKey>();

        #region 构造函数

        /// <summary>
        /// 初始化 <see cref="ElbeRexDictionary&lt;TKey, TValue&gt;"/> 类的新实例。
        /// </summary>
        public ElbeRexDictionary() : base() { }

        /// <summary>
        /// 初始化 <see cref="ElbeRexDictionary&lt;TKey, TValue&gt;"/> 类的新实例。
        /// </summary>
        /// <param name="dictionary">其内容被复制到新 Dictionary 中的 System.Collections.Generic.IDictionary 对象。</param>
        public ElbeRexDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }

        /// <summary>
        /// 初始化 <see cref="ElbeRexDictionary&lt;TKey, TValue&gt;"/> 类的新实例。
        /// </summary>
        /// <param name="comparer">比较键时使用的 System.Collections.Generic.IEqualityComparer 实现，或者为 null，以便将指定类型的默认 System.Collections.Generic.EqualityComparer 用于该类型。</param>
        public ElbeRexDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }
        
        /// <summary>
        /// 初始化 <see cref="ElbeRexDictionary&lt;TKey, TValue&gt;"/> 类的新实例。
        /// </summary>
        /// <param name="capacity">Dictionary 可包含的初始元素数。</param>
        public ElbeRexDictionary(int capacity) : base(capacity) { }

        /// <summary>
        /// 初始化 <see cref="ElbeRexDictionary&lt;TKey, TValue&gt;"/> 类的新实例。
        /// </summary>
        /// <param name="dictionary">其内容被复制到新 Dictionary 中的 System.Collections.Generic.IDictionary 对象。</param>
        /// <param name="comparer">比较键时使用的 System.Collections.Generic.IEqualityComparer 实现，或者为 null，以便将指定类型的默认 System.Collections.Generic.EqualityComparer 用于该类型。</param>
        public ElbeRexDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) : base(dictionary, comparer) { }
        
        /// <summary>
        /// 初始化 <see cref="ElbeRexDictionary&lt;TKey, TValue&gt;"/> 类的新实例。
        /// </summary>
        /// <param name="capacity">Dictionary 可包含的初始元素数。</param>
        /// <param name="comparer">比较键时使用的 System.Collections.Generic.IEqualityComparer 实现，或者为 null，以便将指定类型的默认 System.Collections.Generic.EqualityComparer 用于该类型。</param>
        public ElbeRexDictionary(int capacity, IEqualityComparer<TKey> comparer) : base(capacity, comparer) { }

        /// <summary>
        /// 初始化 <see cref="ElbeRexDictionary&lt;TKey, TValue&gt;"/> 类的新实例。
        /// </summary>
        /// <param name="info">一个对象，它包含序列化 Dictionary 对象所需的数据。</param>
        /// <param name="context">有关给定序列化流的源和目标的信息。</param>
        protected ElbeRexDictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }

        #endregion

        #region 共有成员

        /// <summary>
        /// 尝试重写同名名称后才能够添加。
        /// </summary>
        /// <param name="key">用作所添加的值的键的对象。该键不能为 null。</param>
        /// <param name="value"><paramref name="key" /> 的值。对于引用类型，该值可以为 null。</param>
        public new void Add(TKey key, TValue value)
        {
            // An existing key gets its value overwritten instead of throwing. Because this member
            // hides Dictionary.Add, the overwrite applies only to calls made through this type;
            // calls through Dictionary or IDictionary reach the base Add.
            if (this.ContainsKey(key))
                this[key] = value;
            else
                base.Add(key, value);
        }

        /// <summary>
        /// 尝试重写同名名称后才能够添加。
        /// </summary>
        /// <param name="key">用作所添加的值的键的对象。该键不能为 null。</param>
        /// <param name="value"><paramref name="key" /> 的值。对于引用类型，该值可以为 null。</param>
        /// <param name="protected">表示该键是否需要被保护，如果为 <code>true</code> 的话则在尝试移除该键时会被限制。</param>
        public void Add(TKey key, TValue value, bool @protected)
        {
            // A protected key can still have its value overwritten; protection guards removal
            // through Remove.
            this.Add(key, value);

            // A key is listed once even if added as protected several times. Passing false does
            // not unprotect a key already listed.
            if (@protected && !this.ProtectedKeys.Contains(key))
                this.ProtectedKeys.Add(key);
        }

        /// <summary>
        /// 移除指定键的值。
        /// </summary>
        /// <param name="key">用作所添加的值的键的对象。该键不能为 null。</param>
        /// <returns>如果被移除则返回 <code>成功</code>，否则为 <code>失败</code>。</returns>
        public new bool Remove(TKey key)
        {
            // A protected key is never removed here, and the call returns false, the same result
            // as for a missing key.
            if (!this.ProtectedKeys.Contains(key))
                return base.Remove(key);

            return false;
        }

        /// <summary>
        /// 获取或设置受保护的键集合。
        /// </summary>
        public List<TKey> ProtectedKeys
        {
            get
            {
                // The setter accepts null, so the getter recreates an empty list, and any earlier
                // protection is gone.
                if (this._ProtectedKeys == null)
                    this._ProtectedKeys = new List<TKey>();

                return this._ProtectedKeys;
            }
            set
            {
                this._ProtectedKeys = value;
            }
        }

        #endregion
    }
}
