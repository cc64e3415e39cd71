// 替身(stand-in)：代替 Quantum.FrameWorkCore 框架的登录服务，不重建登录，只记住本次请求的令牌。
using System.Threading;

namespace Quantum.FrameWorkCore.UserSession
{
    /// <summary>
    /// 用户上下文
    /// </summary>
    public static class UserContext
    {
        private static readonly AsyncLocal<string> loginUser = new AsyncLocal<string>();

        /// <summary>
        /// 设置当前请求的登录用户
        /// </summary>
        /// <param name="token">令牌</param>
        public static void SetLoginUser(string token)
        {
            loginUser.Value = token;
        }
    }
}
