// 替身(stand-in)：代替 Quantum.FrameWorkCore 框架的接口返回包装。
namespace Quantum.FrameWorkCore.WebApi
{
    /// <summary>
    /// 接口返回模型
    /// </summary>
    /// <typeparam name="T">数据类型</typeparam>
    public class ResponseModel<T>
    {
        public ResponseModel(T data)
        {
            Data = data;
        }

        /// <summary>
        /// 返回数据
        /// </summary>
        public T Data { get; set; }
    }
}
