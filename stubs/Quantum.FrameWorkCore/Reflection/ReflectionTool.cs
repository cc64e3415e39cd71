// 替身(stand-in)：代替 Quantum.FrameWorkCore 框架的反射工具。
using System;
using System.Reflection;

namespace Quantum.FrameWorkCore.Reflection
{
    /// <summary>
    /// 反射工具
    /// </summary>
    public static class ReflectionTool
    {
        /// <summary>
        /// 获取属性上（含继承的）类型为 T 的特性，没有时返回 null
        /// </summary>
        public static T GetCustomAttributeEx<T>(PropertyInfo property) where T : Attribute
        {
            return property.GetCustomAttribute<T>(true);
        }
    }
}
