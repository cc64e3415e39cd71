// 替身(stand-in)：代替 Quantum.FrameWorkCore 框架的特性工具。
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Quantum.FrameWorkCore.WebUI.AttributeTool
{
    /// <summary>
    /// 特性工具
    /// </summary>
    public static class AttrTool
    {
        /// <summary>
        /// 从 [StringLength] 或 [MaxLength] 获取属性的最大长度，都没有时返回 0
        /// </summary>
        public static int GetStringLengthFromAttribute(object obj, PropertyInfo property, Type type)
        {
            StringLengthAttribute stringLength = property.GetCustomAttribute<StringLengthAttribute>(true);
            if (stringLength != null)
            {
                return stringLength.MaximumLength;
            }
            MaxLengthAttribute maxLength = property.GetCustomAttribute<MaxLengthAttribute>(true);
            return maxLength?.Length ?? 0;
        }
    }
}
