/*
 * Registry of module cards: each assembly defines a concrete ModelIDCard subclass, and classes
 * name their module with ModelMarkAttribute. InitializeCard scans an assembly once, instantiating
 * every exported non-abstract card type into a static dictionary; lookups then search that
 * dictionary by card Name. GetThisClassCard combines the two, finding the calling class from the
 * stack, registering its assembly and resolving the card named by that class's attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FoundationStone.ModelManagement
{
    /// <summary>
    /// 模块标记的属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class ModelMarkAttribute : Attribute
    {
        /// <summary>
        /// 模块名
        /// </summary>
        /// <remarks>
        /// <para>应该清晰的描述模块的功能。考虑包括设备,操作过程,权限,疑难排查等内容。</para>
        /// <para>应简洁，避免使用无意义的机器名如idcard，ffufod871f27b4bb5 等，避免涉密等。</para>
        /// </remarks>
        public readonly string ModelName;

        public ModelMarkAttribute(string modelName)
        {
            this.ModelName = modelName;
        }
    }

    /// <summary>
    /// 模块名片
    /// </summary>
    /// <remarks>
    /// <para>在一般情况下，模块拥有唯一的名片。名片包含模块的基本情况</para>
    /// <para>名片在初始化后可以查阅，这些信息可以用于动态加载。</para>
    /// <para>每个代码模块（ .dll .exe）中应至少有一个名片。</para>
    /// <para>本类为抽象类，其子类为被Attribute标记的模块名片类，需要定义并在目标模块内标记一个类。原则是目标模块独一无二的签名。</para>
    /// </remarks>
    public abstract class ModelIDCard
    {
        /// <summary>
        /// 程序集的唯一标识符
        /// </summary>
        /// <remarks>用于快速查询这个dll的名片。</remarks>
        public abstract int UID
        {
            get;
        }

        /// <summary>
        /// 模块名
        /// </summary>
        public abstract string Name
        {
            get;
        }

        /// <summary>
        /// 可读名称,应对名称进行润色
        /// </summary>
        public abstract string ReadableName
        {
            get;
        }

        #region 组装名片集合

        static HashSet<Assembly> initializedAssembly = new HashSet<Assembly>();

        static Dictionary<Type, ModelIDCard> instanceDict = new Dictionary<Type, ModelIDCard>();

        /// <summary>
        /// 初始化这份卡片,用于目标模块从某个模块A 加载名片
        /// </summary>
        public static void InitializeCard(int depth = 0)
        {
            System.Diagnostics.StackTrace t = new System.Diagnostics.StackTrace();
            // Frame 0 is this method, so frame 1 is its caller; each extra unit of depth skips one
            // more wrapper.
            System.Diagnostics.StackFrame f = t.GetFrame(1 + depth);
            var tp = f.GetMethod().DeclaringType;
            var dll = Assembly.GetAssembly(tp);
            InitializeCard(dll);
        }

        /// <summary>
        /// 构造卡片
        /// </summary>
        public static void InitializeCard(Assembly assembly)
        {
            // The assembly is marked before scanning, so a repeated call returns at once; the
            // locks are always taken in the order initializedAssembly then instanceDict, and no
            // path here takes them the other way round.
            lock (initializedAssembly)
            {
                if (initializedAssembly.Contains(assembly))
                {
                    return;
                }
                else
                {
                    initializedAssembly.Add(assembly);
                }

                // Only public types are seen, so a card class must be public, non-abstract and
                // derived from ModelIDCard; indirect subclasses count too, since IsSubclassOf
                // checks the whole chain.
                var ts = assembly.GetExportedTypes();
                foreach (Type t in ts)
                {
                    if (t.IsAbstract) { continue; }
                    if (t.IsSubclassOf(typeof(ModelIDCard)))
                    {
                        AddCardInstance(t);
                    }
                }
            }
        }

        /// <summary>
        /// 添加名片类型的名称,卡片的类型必须符合要求
        /// </summary>
        /// <param name="cardType">卡片类型</param>
        /// <returns></returns>
        /// <remarks>卡片类型必须满足本类的要求</remarks>
        static bool AddCardInstance(Type cardType)
        {
            lock (instanceDict)
            {
                // Each card type is created at most once; Activator.CreateInstance needs a public
                // parameterless constructor, and a failure there propagates out of InitializeCard.
                if (instanceDict.ContainsKey(cardType)) { return false; }
                var val = Activator.CreateInstance(cardType);
                instanceDict[cardType] = val as ModelIDCard;
                return true;
            }
        }
        #endregion

        /// <summary>
        /// 获取此模块的名片
        /// </summary>
        /// <param name="depth">调用栈的长度,在其他函数调用本函数时,要设定为1(默认为0)</param>
        /// <returns></returns>
        public static ModelIDCard GetThisClassCard(int depth = 0)
        {
            System.Diagnostics.StackTrace t = new System.Diagnostics.StackTrace();
            // Depth 0 targets the direct caller; a wrapper such as the factory's this-module
            // methods passes 1 so that the class two frames up is used.
            System.Diagnostics.StackFrame f = t.GetFrame(1 + depth);
            var tp = f.GetMethod().DeclaringType;
            var dll = Assembly.GetAssembly(tp);
            InitializeCard(dll);
            return GetCardWithClass(tp);
        }

        public static ModelIDCard GetCardWithClass(Type type)
        {
            // The class itself must carry ModelMarkAttribute, since the attribute is not
            // inherited; a missing one makes attr null and the next line throws
            // NullReferenceException.
            var attr = type.GetCustomAttribute(typeof(ModelMarkAttribute)) as ModelMarkAttribute;
            return GetCardWithName(attr.ModelName);
        }

        public static ModelIDCard GetCardWithName(string name)
        {
            lock (instanceDict)
            {
                // Linear scan returning the first card whose Name matches in dictionary order, so
                // two cards with the same name make the result depend on that order.
                foreach (var kvp in instanceDict)
                {
                    var v = kvp.Value;
                    if (v.Name == name)
                    {
                        return v;
                    }
                }
            }
            throw new KeyNotFoundException("没有找到名为\"" + name + "\"的模块名片");
        }
    }
}
