// 替身(stand-in)：代替 Quantum.FrameWorkCore 框架的示例对象生成器，示例值交给 AutoFixture 生成。
using AutoFixture;
using AutoFixture.Kernel;
using System;
using System.Linq;

namespace Quantum.FrameWorkCore.WebApi
{
    /// <summary>
    /// 生成类型的示例对象
    /// </summary>
    public class ObjectGenerator
    {
        /// <summary>
        /// 生成类型的示例对象，无法生成的类型（如 IFormFile）返回 null
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>示例对象</returns>
        public object GenerateObject(Type type)
        {
            try
            {
                // 自引用或循环引用的属性留空，而不是整个示例失败
                Fixture fixture = new Fixture();
                fixture.Behaviors.Remove(fixture.Behaviors.OfType<ThrowingRecursionBehavior>().Single());
                fixture.Behaviors.Add(new OmitOnRecursionBehavior());
                object result = new SpecimenContext(fixture).Resolve(type);
                return result is NoSpecimen ? null : result;
            }
            catch (ObjectCreationException)
            {
                return null;
            }
        }

        /// <summary>
        /// 简单类型(示例为单个值)的生成器
        /// </summary>
        public static class SimpleTypeObjectGenerator
        {
            private static readonly Type[] SimpleTypes =
            {
                typeof(string), typeof(decimal), typeof(DateTime), typeof(DateTimeOffset),
                typeof(TimeSpan), typeof(Guid), typeof(Uri)
            };

            /// <summary>
            /// 类型的示例是否为单个值
            /// </summary>
            /// <param name="type">类型</param>
            /// <returns></returns>
            public static bool CanGenerateObject(Type type)
            {
                Type valueType = Nullable.GetUnderlyingType(type) ?? type;
                return valueType.IsPrimitive || Array.IndexOf(SimpleTypes, valueType) >= 0;
            }
        }
    }
}
