using System.Collections.Generic;

namespace SCM.Contract.Common.WebApi
{
    /// <summary>
    /// 接口文档
    /// </summary>
    public class ApiDocument
    {
        /// <summary>
        /// Display title of the document. Controllers starts as an empty list so controllers can be
        /// added without a null check. RequestTypes and Responses on ApiDescriptorModel start null
        /// and must be checked before use.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 系统ID
        /// </summary>
        public string SysID { get; set; }

        /// <summary>
        /// 控制器集合
        /// </summary>
        public List<ApiControllerDescriptor> Controllers { get; set; } = new List<ApiControllerDescriptor>();
    }

    /// <summary>
    /// 接口文档(控制器)
    /// </summary>
    public class ApiControllerDescriptor
    {
        /// <summary>
        /// 控制器名称
        /// </summary>
        public string ControllerName { get; set; }

        /// <summary>
        /// 控制器描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 接口集合
        /// </summary>
        public List<ApiDescriptorModel> Descriptors { get; set; } = new List<ApiDescriptorModel>();
    }

    /// <summary>
    /// 接口文档(Api节点)
    /// </summary>
    public class ApiDescriptorModel
    {
        /// <summary>
        /// 相对路径
        /// </summary>
        public string RelativePath { get; set; }

        /// <summary>
        /// 节点名称
        /// </summary>
        public string ActionName { get; set; }

        /// <summary>
        /// Http方法
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// 控制器
        /// </summary>
        public string ControllerName { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 请求类型
        /// </summary>
        public List<SCM.WebApi.Core.ObjProperties> RequestTypes { get; set; }

        /// <summary>
        /// 请求Body
        /// </summary>
        public string RequestBody { get; set; }

        /// <summary>
        /// 返回节点
        /// </summary>
        public List<ResponseTypeFormat> Responses { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public List<ApiDescriptorParameterModel> Parameters { get; set; } = new List<ApiDescriptorParameterModel>();

        /// <summary>
        /// 分组
        /// </summary>
        public string GroupName { get; set; }
    }

    /// <summary>
    /// 接口返回格式
    /// </summary>
    public class ResponseTypeFormat
    {
        /// <summary>
        /// 媒体类型
        /// </summary>
        public string MediaType { get; set; }

        /// <summary>
        /// json格式化结果
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 属性配置
        /// </summary>
        public List<SCM.WebApi.Core.ObjProperties> Properties { get; set; }
    }

    /// <summary>
    /// 接口响应模型
    /// </summary>
    public class ApiResponse
    {
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public IDictionary<string, ApiDescriptorParameterModel> Content { get; set; } = new Dictionary<string, ApiDescriptorParameterModel>();
    }

    /// <summary>
    /// 接口入参模型
    /// </summary>
    public class ApiDescriptorParameterModel
    {
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 参数描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 参数值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 参数媒体类型
        /// </summary>
        public string MediaType { get; set; }

        /// <summary>
        /// Type name of the parameter, kept as plain text. Properties and ModelMetadata start null,
        /// unlike Parameters on ApiDescriptorModel, so check them before iterating. ModelMetadata
        /// is of this same type, so metadata can nest to any depth through this property.
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 属性集合
        /// </summary>
        public List<SCM.WebApi.Core.ObjProperties> Properties { get; set; }

        /// <summary>
        /// 模型元数据
        /// </summary>
        public ApiDescriptorParameterModel ModelMetadata { get; set; }
    }
}
