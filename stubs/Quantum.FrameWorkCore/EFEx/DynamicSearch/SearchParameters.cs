// 替身(stand-in)：代替 Quantum.FrameWorkCore 框架的查询条件类型，本服务不调用它的成员。
namespace Quantum.FrameWorkCore.EFEx.DynamicSearch
{
    /// <summary>
    /// 查询条件
    /// </summary>
    public class SearchParameters
    {
    }
}
