/*
 * Reads the text of XML documentation comments for a Type, MethodInfo, PropertyInfo or FieldInfo.
 * The public object extension dispatches on the runtime kind. It builds the documentation member
 * ID (T:, M:, P: or F: plus a qualified name from GetTypeQualifiedFormatKey) and resolves the
 * declaring assembly's short name. It then queries a lazily built dictionary of XDocuments keyed
 * by the assembly name found inside each XML file. That dictionary is filled once, on the first
 * lookup, by scanning every *.xml under the application base directory. When no text is found, the
 * object overload falls back to the member name or to the node name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace SCM.WebApi.Core
{
    /// <summary>
    /// 注释拓展类
    /// </summary>
    public static class XmlCommentHelperExtensions
    {
        #region Public Methods

        /// <summary>
        /// 获得注释依赖<para></para>
        /// （系统加载的时候加载所需要的程序集的xml描述文件）
        /// </summary>
        /// <param name="describe">
        /// 需要获得注释的对象  <para></para>
        /// 支持<seealso cref="Type"/>,<seealso cref="PropertyInfo"/>,<seealso cref="MethodInfo"/>,<seealso cref="FieldInfo"/>
        /// </param>
        /// <param name="nodeName">注释的类型节点（收到<seealso cref="_XmlDocuments"/>影响不可随意指定）</param>
        /// <returns></returns>
        public static string GetXmlCommentDescribe(this object describe, string nodeName = "summary")
        {
            // PropertyInfo and FieldInfo both bind to the MemberInfo overload, while MethodInfo
            // and Type pick their more specific overloads; any other kind of object throws
            // ArgumentException.
            string desc = describe switch
            {
                MethodInfo method => GetXmlCommentDescribe(method, nodeName),
                Type type => GetXmlCommentDescribe(type, nodeName),
                PropertyInfo propertyInfo => GetXmlCommentDescribe(propertyInfo, nodeName),
                FieldInfo fieldInfo => GetXmlCommentDescribe(fieldInfo, nodeName),
                _ => throw new ArgumentException($"describe,获取注释信息失败！！不支持{describe.GetType().FullName}的类型获取注释信息！！"),
            };
            // 如果没有注释信息则返回属性的名称或者节点名称的字段名 
            if (!string.IsNullOrEmpty(desc)) return desc;
            // All four supported kinds derive from MemberInfo, so this mainly binds info; desc is
            // null or empty at this point.
            if (describe is not MemberInfo info)
                return desc;
            // Fallback example: nodeName "Summary" lowercases to "summary" and yields info.Name,
            // e.g. "GetUser"; a parameter name such as "userId" is returned unchanged in its
            // original case.
            desc = nodeName.ToLower();
            // 节点类型为给摘要或Return则返回对应信息的名称
            desc = desc == "summary" || desc == "returns"
                ? info.Name
                : nodeName;
            return desc;
        }

        /// <summary>
        /// 获得方法的注释
        /// </summary>
        /// <param name="method">方法</param>
        /// <param name="nodeName">节点名称（注释的类型节点）</param>
        /// <returns>方法信息注释依赖</returns>
        private static string GetXmlCommentDescribe(MethodInfo method, string nodeName = "summary")
        {
            // The assembly comes from DeclaringType, so an inherited method is looked up in the
            // XML of the assembly that declares it.
            return GetXmlCommentDescribe(
                    GetAssemblyName(method.DeclaringType),
                    GetXmlCommentKey(method),
                    nodeName
                    );
        }

        /// <summary>
        /// 获得类型的注释
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="nodeName">当前节点的名称（注释的类型节点）</param>
        /// <returns>类型注释依赖</returns>
        private static string GetXmlCommentDescribe(Type type, string nodeName = "summary")
        {
            return GetXmlCommentDescribe(
                    GetAssemblyName(type),
                    GetXmlCommentKey(type),
                    nodeName
                    );
        }

        /// <summary>
        /// 获得属性或字段的注释
        /// </summary>
        /// <param name="fieldOrPropertyInfo">字段/属性</param>
        /// <param name="nodeName">节点名称（注释的类型节点）</param>
        /// <returns>字段/属性注释依赖</returns>
        private static string GetXmlCommentDescribe(MemberInfo fieldOrPropertyInfo, string nodeName = "summary")
        {
            return GetXmlCommentDescribe(
                    GetAssemblyName(fieldOrPropertyInfo.DeclaringType),
                    GetXmlCommentKey(fieldOrPropertyInfo),
                    nodeName
                    );
        }

        /// <summary>
        /// 获取类型所在的程序集名称
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>程序集名称（生成的注释信息xml文档存储文件中对应的程序集名称）</returns>
        private static string GetAssemblyName(Type type)
        {
            if (type == null)
                return null;

            // GetName().Name is the short name without version, e.g. "SCM.WebApi.Core", which is
            // matched against the doc/assembly/name text in each XML file.
            return type.Assembly?.GetName()?.Name;
        }
        #endregion

        #region Private
        #region GetXmlCommentKey
        /// <summary>
        /// 根据方法信息获得XmlComment的Key
        /// <para>（用于ASP.NET Webcore的XML注释）</para>
        /// <para>
        /// 格式：
        ///     M:Example.TestComments.Method(System.String)
        ///     M:Example.TestComments.Method2(Example.TestComments,System.Object)
        ///     M:Example.TestComments.Method3(Example.TestComments{System.Int32,System.String},Example.TestComments{System.String,System.Int32})
        /// </para>
        /// </summary>
        /// <param name="method">方法信息</param>
        /// <returns>方法Key</returns>
        private static string GetXmlCommentKey(this MethodInfo method)
        {
            // Worked example: Get<T>(T item, int n) on A.Foo gives
            // "M:A.Foo.Get``1(``0,System.Int32)"; a parameterless method gets no parentheses at
            // all.
            ParameterInfo[] parameters = method.GetParameters();
            return $"M:{GetTypeQualifiedFormatKey(method.DeclaringType)}.{method.Name}{(method.IsGenericMethod ? $"``{method.GetGenericArguments().Length}" : string.Empty)}" +
                   (parameters.Length == 0 ? string.Empty : $"({string.Join(",", parameters.Select(p => p.ParameterType.IsGenericParameter ? $"{(p.ParameterType.DeclaringMethod != null ? "``" : "`")}{p.ParameterType.GenericParameterPosition}" : GetTypeQualifiedFormatKey(p.ParameterType, true)))})");
        }

        /// <summary>
        /// 根据类型信息获得XmlComment的Key
        /// <para>（用于ASP.NET Webcore的XML注释）</para>
        /// <para>格式： T:命名空间.TestComments</para>
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>类型Key</returns>
        private static string GetXmlCommentKey(this Type type)
        {
            // The declaring type is not expanded, so a generic definition keeps its arity suffix,
            // e.g. "T:A.Repo`1", and a nested type reads "T:A.Outer.Inner".
            return $"T:{GetTypeQualifiedFormatKey(type)}";
        }

        /// <summary>
        /// 根据字段或属性信息获取XmlComment的Key
        /// <para>（用于ASP.NET Webcore的XML注释）</para>
        /// <para>
        /// 格式：
        ///     字段： F:Example.TestComments.Field
        ///     属性： P:Example.TestComments.Property
        /// </para>
        /// </summary>
        /// <param name="fieldOrPropertyInfo">字段/属性 信息</param>
        /// <returns>字段/属性Key</returns>
        private static string GetXmlCommentKey(this MemberInfo fieldOrPropertyInfo)
        {
            // Any member that is not a field gets the "P" prefix, so this relies on the object
            // switch passing only properties and fields here.
            return $"{(fieldOrPropertyInfo.MemberType == MemberTypes.Field ? "F" : "P")}:{GetTypeQualifiedFormatKey(fieldOrPropertyInfo.DeclaringType)}.{fieldOrPropertyInfo.Name}";
        }
        #endregion

        /// <summary>
        /// 获得注释信息<para></para>
        /// （是在系统启动时加载的程序集的xml描述文件）
        /// </summary>
        /// <param name="assemblyName">程序集名称</param>
        /// <param name="key">关键字</param>
        /// <param name="nodeName">当前节点的名称，获取什么类型的信息（注释的类型节点）</param>
        /// <returns></returns>
        public static string GetXmlCommentDescribe(string assemblyName, string key, string nodeName = "summary")
        {
            // Reading _XmlDocuments.Value runs the directory scan on the first call; an empty
            // assembly name or an assembly without a loaded XML file yields string.Empty.
            if (!string.IsNullOrEmpty(assemblyName) &&
                _XmlDocuments.Value.TryGetValue(assemblyName, out var xmlDocument))
            {
                // A document is only registered when doc/assembly/name exists, so the doc element
                // is present here.
                var node = xmlDocument.Element("doc");
                var elements = node.Element("members")?.Elements("member");
                // Every call scans the member list linearly, and the first element whose name
                // attribute equals the key wins.
                var member = elements?.FirstOrDefault(node => node.Attribute("name")?.Value == key);
                if (member != null)
                {
                    // "summary" and "returns" read the child element of that name; any other
                    // nodeName is treated as a parameter name and compared case-sensitively, e.g.
                    // "userId" matches <param name="userId">.
                    member = nodeName.ToLower() switch
                    {
                        "summary" or "returns" => member.Element(nodeName.ToLower()),
                        _ => member.Elements("param")?.FirstOrDefault(ele => ele.Attribute("name")?.Value == nodeName)
                    };
                    // A matched member that lacks the requested node yields null, which the object
                    // overload treats the same as empty.
                    string value = member?.Value;
                    // The text is normalised by splitting on newlines, trimming each line (which
                    // also drops '\r') and removing blank lines, so "\n    Gets user\n    by id\n
                    // " becomes "Gets user\nby id".
                    if (!string.IsNullOrEmpty(value))
                        value = string.Join('\n', value.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => !string.IsNullOrEmpty(x)));
                    return value;
                }
            }

            return string.Empty;
        }
        #endregion

        #region Static
        /// <summary>
        /// 获取类型的全称(namespace.name/namespace.name{expendGenericArgs})
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="expandGenericArgs">是否展开泛型参数</param>
        public static string GetTypeQualifiedFormatKey(this Type type, bool expandGenericArgs = false)
        {
            //如果为数组类型则获得元素的类型+[]
            if (type.IsArray)
            {
                // Arrays recurse on the element type, e.g. int[] becomes "System.Int32[]".
                return GetTypeQualifiedFormatKey(type.GetElementType(), expandGenericArgs) + "[]";
            }
            //如果为ref/out参数类型则获得元素的类型+@
            if (type.IsByRef)
            {
                // ref/out parameters get the documentation-ID "@" suffix, e.g. "System.String@".
                return GetTypeQualifiedFormatKey(type.GetElementType(), expandGenericArgs) + "@";
            }
            var sb = new StringBuilder();
            // 获取命名空间
            if (!string.IsNullOrEmpty(type.Namespace))
            {
                sb.Append(type.Namespace + ".");
            }
            if (type.IsNested)
            {
                // Nested types list their declaring chain with dots instead of the runtime "+",
                // e.g. A.Outer+Inner becomes "A.Outer.Inner".
                sb.Append(string.Join(".", GetNestedTypeNames(type)) + ".");
            }
            // Expansion applies only to constructed generics and only when requested (parameter
            // types), e.g. List<string> becomes "System.Collections.Generic.List{System.String}".
            if (type.IsConstructedGenericType && expandGenericArgs)
            {
                var typeName = type.Name.Split('`').First();
                sb.Append(typeName);
                // Open generic arguments become `n for a type parameter or ``n for a method
                // parameter; concrete arguments recurse with expansion on.
                var args = type.GetGenericArguments().Select(t => t.IsGenericParameter ? $"{(t.DeclaringMethod != null ? "``" : "`")}{t.GenericParameterPosition}" : GetTypeQualifiedFormatKey(t, true));
                sb.Append("{" + string.Join(",", args) + "}");
            }
            else
            {
                // Without expansion the raw Name keeps its arity suffix, e.g. "Dictionary`2".
                sb.Append(type.Name);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 获取内嵌类型声明链
        /// </summary>
        static IEnumerable<string> GetNestedTypeNames(Type type)
        {
            // The recursion yields the outermost type first: for C nested in B nested in A, it
            // yields A, then B, and the caller then appends C.
            if (type.IsNested && type.DeclaringType != null)
            {
                foreach (var item in GetNestedTypeNames(type.DeclaringType))
                    yield return item;
                yield return type.DeclaringType.Name;
            }
        }

        /// <summary>
        /// XML程序集文档
        /// </summary>
        private static Lazy<ConcurrentDictionary<string, XDocument>> _XmlDocuments = new Lazy<ConcurrentDictionary<string, XDocument>>(() =>
        {
            // XML 程序集文档存储空间
            var xmlDocuments = new ConcurrentDictionary<string, XDocument>();
            // 获取类集合中的程序集
            var files = Directory.GetFiles(AppContext.BaseDirectory, "*.xml", SearchOption.AllDirectories);
            // 迭代XML文档
            foreach (var file in files)
            {
                // 获得XML文档对象（格式不正确的XML文件跳过）
                XDocument xmlDocument;
                // Files that are not well-formed XML are skipped; other exceptions, such as I/O
                // failures, are not caught here and escape the Lazy factory.
                try
                {
                    xmlDocument = XDocument.Load(file);
                }
                catch (System.Xml.XmlException)
                {
                    continue;
                }
                // 获得XML文档对象的assembly节点的Name=Value
                var name = xmlDocument.Element("doc")?.Element("assembly")?.Element("name")?.Value;
                // 将Name和XML文档加入存储空间
                if (!string.IsNullOrEmpty(name))
                {
                    // XML files without doc/assembly/name, such as configuration files, are never
                    // added; when two files carry the same assembly name, TryAdd keeps whichever
                    // GetFiles returned first.
                    xmlDocuments.TryAdd(name, xmlDocument);
                }
            }
            //返回存储空间
            return xmlDocuments;
        });
        #endregion
    }
}
