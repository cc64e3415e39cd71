using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace SCM.WebApi.Tests
{
    /// <summary>
    /// 订单状态
    /// </summary>
    public enum OrderState
    {
        Open,
        Closed
    }

    /// <summary>
    /// 订单行
    /// </summary>
    public class OrderLine
    {
        /// <summary>
        /// 物料
        /// </summary>
        public string Item { get; set; }
    }

    /// <summary>
    /// 订单
    /// </summary>
    public class Order
    {
        /// <summary>
        /// 订单号
        /// </summary>
        [Required, StringLength(12)]
        public string Code { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public OrderState State { get; set; }

        /// <summary>
        /// 上一个状态
        /// </summary>
        public OrderState? PreviousState { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        [JsonPropertyName("qty")]
        public int? Quantity { get; set; }

        /// <summary>
        /// Amount has no summary on purpose; the fallback test expects its member name instead.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 密钥
        /// </summary>
        [JsonIgnore]
        public string Secret { get; set; }

        /// <summary>
        /// 订单行
        /// </summary>
        [MaxLength(5)]
        public List<OrderLine> Lines { get; set; }

        /// <summary>
        /// 标记
        /// </summary>
        public int[] Marks { get; set; }

        /// <summary>
        /// 主订单行
        /// </summary>
        [Required]
        public OrderLine Main { get; set; }
    }

    /// <summary>
    /// 订单分类
    /// </summary>
    public class OrderCategory
    {
        /// <summary>
        /// 上级分类
        /// </summary>
        public OrderCategory Parent { get; set; }
    }

    /// <summary>
    /// 基础接口
    /// </summary>
    public abstract class TmsBaseApiController : ControllerBase
    {
        /// <summary>
        /// 心跳
        /// </summary>
        [HttpGet]
        public string Ping()
        {
            // This action sits on the base controller, so the index must not list it under Order.
            return "ok";
        }
    }

    /// <summary>
    /// 订单接口
    /// </summary>
    [ApiController]
    [Route("[controller]/[action]")]
    public class OrderController : TmsBaseApiController
    {
        /// <summary>
        /// 订单列表
        /// </summary>
        [HttpGet]
        public List<Order> List()
        {
            // Only the summary of List is checked, so its empty body does not matter.
            return new List<Order>();
        }

        /// <summary>
        /// 保存订单
        /// </summary>
        /// <param name="order">订单内容</param>
        /// <returns>订单号</returns>
        [HttpPost]
        public string Save(Order order)
        {
            // A complex parameter on a POST is documented as json. The string result is documented
            // as text.
            return order.Code;
        }

        /// <summary>
        /// 查找订单
        /// </summary>
        /// <param name="code">订单号</param>
        [HttpGet]
        public Order Find(string code)
        {
            // Only the signature matters here: a simple parameter on a GET, and an Order result
            // that version 2.0 wraps in Data.
            return null;
        }
    }
}
