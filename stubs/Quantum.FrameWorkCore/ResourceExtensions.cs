// 替身(stand-in)：代替 Quantum.FrameWorkCore 框架的资源文本查找；框架的资源文本不在手边，原样返回文本。
namespace Quantum.FrameWorkCore
{
    /// <summary>
    /// 资源文本扩展
    /// </summary>
    public static class ResourceExtensions
    {
        /// <summary>
        /// 获取文本的资源文本
        /// </summary>
        public static string R(this string text)
        {
            return text;
        }
    }
}
