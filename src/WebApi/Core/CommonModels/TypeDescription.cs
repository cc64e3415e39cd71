/*
 * Defines the data shapes used to describe types, controllers and parameters, together with
 * attribute classes that carry a route address, a user identity, a method description kind and
 * display settings. TypeDescription nests its own kind through Property, so an object type's
 * description holds one child description for each property. Each attribute only stores the values
 * passed to its constructor or set by named arguments.
 */
using System;
using System.Collections.Generic;

namespace SCM.WebApi.Core.CommonModels
{
    /// <summary>
    /// 类型参数
    /// </summary>
    public class TypeParam
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string FullName { get; set; }
    }

    /// <summary>
    /// 类型描述
    /// </summary>
    public class TypeDescription
    {
        /// <summary>
        /// Property starts as an empty list so child descriptions can be added without a null
        /// check; for a basic type it simply stays empty.
        /// </summary>
        public TypeDescription()
        {
            Property = new List<TypeDescription>();
        }

        /// <summary>
        /// 属性描述
        /// <para>如果类型为基础类型则没有数据</para>
        /// <para>
        /// 如果类型为对象则存在相应属性的类型描述
        /// 复杂类存在内部对象属性时遵循深度优先重复以上形式迭代（支持复杂类之间相互引用）
        /// 如果该属性类型存在序列化特性标注则以序列化特性定义的属性, 否则以类型的属性结构形式展示
        /// </para>
        /// </summary>
        public List<TypeDescription> Property { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        public System.String Name { get; set; }

        /// <summary>
        /// 类型类型描述
        /// </summary>
        public System.String Type { get; set; }

        // 类型全程描述
        public System.String FullName { get; set; }

        // 类型注释 描述
        public System.String Description { get; set; }
    }

    /// <summary>
    /// WebApi属性的标志
    /// </summary>
    public class RootRouteAttribute : Attribute
    {
        public string Address { get; set; }

        public RootRouteAttribute(string address)
        {
            Address = address;
        }
    }

    /// <summary>
    /// AllowMultiple = false limits a class or method to one instance of this attribute, and the
    /// targets exclude properties and fields.
    /// </summary>
    [AttributeUsage(
AttributeTargets.Class | AttributeTargets.Method,
AllowMultiple = false)]
    public class UserIdentityFilterAttribute : Attribute
    {
        public string UserIdentity { get; set; }

        public UserIdentityFilterAttribute(string userIdentity)
        {
            UserIdentity = userIdentity;
        }
    }

    /// <summary>
    /// 控制器描述
    /// </summary>
    public class ControllerDescription
    {
        /// <summary>
        /// 控制器名称
        /// </summary>
        public string ControllerName { get; set; }

        /// <summary>
        /// 控制器说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 排序ID
        /// </summary>
        public int SortID { get; set; }
    }

    /// <summary>
    /// 方法示例类型
    /// </summary>
    public enum ActionDescription
    {
        /// <summary>
        /// 示例
        /// </summary>
        Sample = 1,

        /// <summary>
        /// 复杂
        /// </summary>
        Complex,

        /// <summary>
        /// 无 (生成文档忽略)
        /// </summary>
        None
    }

    /// <summary>
    /// 方法说明特性
    /// </summary>
    public class MethodDescriptionAttribute : Attribute
    {
        /// <summary>
        /// The enum starts at 1, so default(ActionDescription) (0) is not a named member; setting
        /// None explicitly gives a bare [MethodDescription] the "ignored in documentation" value
        /// instead of an unnamed 0.
        /// </summary>
        public MethodDescriptionAttribute()
        {
            Description = ActionDescription.None;
        }

        public MethodDescriptionAttribute(ActionDescription desc)
        {
            Description = desc;
        }

        public ActionDescription Description { get; set; }
    }

    /// <summary>
    /// 方法展示设置
    /// </summary>
    public class MethodDisplayAttribute : Attribute
    {
        /// <summary>
        /// IsDisplay stays at its bool default of false when no argument is given.
        /// </summary>
        public MethodDisplayAttribute()
        { }

        public MethodDisplayAttribute(bool isDisplay)
        {
            IsDisplay = isDisplay;
        }

        public bool IsDisplay { get; set; }
    }

    /// <summary>
    /// 类展示属性
    /// </summary>
    public class ClassDisplayAttribute : Attribute
    {
        /// <summary>
        /// Each constructor sets just one property and leaves the others at their defaults:
        /// IsDisplay false, SortID 0, TTID null.
        /// </summary>
        public ClassDisplayAttribute()
        { }

        public ClassDisplayAttribute(string ttid)
        {
            TTID = ttid;
        }

        public ClassDisplayAttribute(bool isDisplay)
        {
            IsDisplay = isDisplay;
        }

        public bool IsDisplay { get; set; }
        /// <summary>
        /// No constructor takes SortID, so it can only be given as a named argument, e.g.
        /// [ClassDisplay(true, SortID = 2)].
        /// </summary>
        public int SortID { get; set; }

        public string TTID { get; set; }
    }

    /// <summary>
    /// API描述扩展
    /// </summary>
    public class ApiDescriptionExtensions
    {
    }

}
