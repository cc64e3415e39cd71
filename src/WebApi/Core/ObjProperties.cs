using System.Collections.Generic;

namespace SCM.WebApi.Core
{
    /// <summary>
    /// 对象属性描述(属性树的节点)
    /// </summary>
    public class ObjProperties
    {
        /// <summary>
        /// 属性名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 长度
        /// </summary>
        public int Length { get; set; }

        /// <summary>
        /// 是否必填
        /// </summary>
        public bool Rrequired { get; set; }

        /// <summary>
        /// 是否为简单类型的示例
        /// </summary>
        public bool IsSample { get; set; }

        /// <summary>
        /// 子属性集合
        /// </summary>
        public List<ObjProperties> Properties { get; set; }
    }
}
