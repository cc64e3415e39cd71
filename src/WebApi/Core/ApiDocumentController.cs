/*
 * Serves API documentation built from ASP.NET Core's API explorer. The injected description-group
 * provider is walked on each request: Index returns a catalogue of controllers and their actions,
 * and GetActionDescriptor returns the full detail of one action. For that action, the route, HTTP
 * method, XML-comment descriptions, each parameter's media type and sample value, and the response
 * formats are assembled into an ApiDescriptorModel. Sample values come from ObjectGenerator.
 * Field-by-field shape trees come from one ObjectDocument created per call and shared by the
 * parameters and responses. Both actions take an optional token, which is passed to
 * UserContext.SetLoginUser when it is non-empty, before any description is read.
 */
using Quantum.FrameWorkCore.UserSession;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApiExplorer;
using Microsoft.AspNetCore.Mvc.Controllers;
using Quantum.FrameWorkCore.WebApi;
using SCM.Contract.Common.WebApi;
using System;
using System.Collections.Generic;
using System.Linq;
namespace SCM.WebApi.Core
{
    /// <summary>
    /// 提供Api接口文档的访问方法
    /// </summary>
    [Route("ApiDocument")]
    [ApiController]
    [AllowAnonymous]
    public class ApiDocumentController : Controller
    {
        /// <summary>
        /// Supplied by dependency injection and read on every call rather than copied, so the
        /// output reflects whatever the API explorer reports at that moment.
        /// </summary>
        IApiDescriptionGroupCollectionProvider apiDescriptionGroupCollectionProvider = null;
        public ApiDocumentController(IApiDescriptionGroupCollectionProvider apiDescriptionGroupCollectionProvider)
        {
            this.apiDescriptionGroupCollectionProvider = apiDescriptionGroupCollectionProvider;
        }
        /// <summary>
        /// 获取所有的控制器及相应的方法
        /// </summary>
        /// <returns></returns>
        [HttpGet("GetActionDescriptor")]
        public ApiDescriptorModel GetActionDescriptor(string token, string controllerName, string actionName, string version)
        {
            // The token is optional; an empty or missing one skips the login call entirely.
            if (!string.IsNullOrEmpty(token))
            {
                UserContext.SetLoginUser(token);
            }
            // Linear search over every group and description. The first description whose action
            // and controller names match exactly (ordinal, case-sensitive) is documented and
            // returned, so when one action yields several descriptions only the first is used.
            foreach (var apiGroup in apiDescriptionGroupCollectionProvider.ApiDescriptionGroups.Items)
            {
                foreach (var apiDescription in apiGroup.Items)
                {
                    ControllerActionDescriptor controllerAction = apiDescription.ActionDescriptor as ControllerActionDescriptor;
                    if (controllerAction.ActionName == actionName && controllerAction.ControllerName == controllerName)
                    {
                        ApiDescriptorModel apiInfo = new ApiDescriptorModel();
                        apiInfo.Description = controllerAction.MethodInfo.GetXmlCommentDescribe("summary");


                        // Route tokens left in the template are replaced with the real names, e.g.
                        // "api/{controller}/{action}" for controller Order and action Get becomes
                        // "api/Order/Get".
                        var tempPath = apiDescription.RelativePath;
                        tempPath = tempPath.Replace("{action}", controllerAction.ActionName);
                        tempPath = tempPath.Replace("{controller}", controllerAction.ControllerName);

                        apiInfo.RelativePath = tempPath;
                        // Actions without an HTTP method constraint report a null method and are
                        // documented as POST, which also drives the JSON media-type choice for
                        // parameters below.
                        apiInfo.Method = apiDescription.HttpMethod ?? "POST";
                        apiInfo.ActionName = controllerAction.ActionName;
                        apiInfo.ControllerName = controllerAction.ControllerName;

                        // One instance serves every parameter and response of this action; its
                        // recursion guard is emptied after each expansion, so sharing it does not
                        // hide repeated types.
                        ObjectDocument document = new ObjectDocument();


                        List<ApiDescriptorParameterModel> ParameterModels = new List<ApiDescriptorParameterModel>();

                        foreach (var item in controllerAction.Parameters)
                        {

                            // Stays empty when the generator returns null; otherwise it holds the
                            // sample's ToString text.
                            string defaultValue = string.Empty;
                            bool canGenerate = ObjectGenerator.SimpleTypeObjectGenerator.CanGenerateObject(item.ParameterType);
                            object obj = new ObjectGenerator().GenerateObject(item.ParameterType);
                            string mediaType = "form";
                            if (obj != null)
                            {
                                defaultValue = obj.ToString();
                            }
                            // Only parameters of POST actions whose type the simple-type generator
                            // cannot produce become JSON bodies carrying a serialized sample.
                            // Simple types, non-POST actions and IEnumerable<IFormFile> uploads
                            // stay "form". For example, a POST with an int id gives form, and a
                            // POST with a DTO gives json.
                            if (apiInfo.Method == "POST" && canGenerate == false && item.ParameterType != typeof(IEnumerable<Microsoft.AspNetCore.Http.IFormFile>))
                            {
                                mediaType = "json";
                                defaultValue = System.Text.Json.JsonSerializer.Serialize(obj);
                            }
                            ParameterModels.Add(new ApiDescriptorParameterModel()
                            {
                                Name = item.Name,
                                MediaType = mediaType,
                                Description = controllerAction.MethodInfo.GetXmlCommentDescribe(item.Name),
                                TypeName = GetTypeDescription(item.ParameterType),
                                Properties = document.GenerateObject(item.ParameterType),
                                Value = defaultValue
                            });

                        }
                        apiInfo.Parameters = ParameterModels;

                        IList<ApiResponseType> supportedResponseTypes = apiDescription.SupportedResponseTypes;
                        //ApiDescription 没有值的时候，添加默认值（void类型）
                        var defaultResponseTypes = new ApiResponseType()
                        {
                            StatusCode = Microsoft.AspNetCore.Http.StatusCodes.Status200OK
                        };
                        // Each iteration that produces output replaces apiInfo.Responses, so when
                        // several response types are reported, the last one wins.
                        foreach (var apitype in supportedResponseTypes.DefaultIfEmpty(defaultResponseTypes))
                        {
                            var modeldata = apitype.ModelMetadata;
                            // Version "2.0" wraps complex result samples in ResponseModel<T>; any
                            // other version shows the bare model sample, and only when metadata
                            // with a model type exists.
                            if (version == "2.0")
                            {
                                List<ResponseTypeFormat> responseFormatList = new List<ResponseTypeFormat>();
                                //返回格式
                                Type returnType = typeof(ResponseModel<>);
                                object returnObject = null;
                                if (modeldata != null && modeldata.ModelType != null)
                                {
                                    Type modelType = modeldata.ModelType;
                                    returnObject = new ObjectGenerator().GenerateObject(modelType);
                                    // Simple model types are shown as plain text and are not
                                    // wrapped, even in 2.0.
                                    if (ObjectGenerator.SimpleTypeObjectGenerator.CanGenerateObject(modelType))
                                    {
                                        responseFormatList.Add(new ResponseTypeFormat()
                                        {
                                            MediaType = "text",
                                            Content = returnObject.ToString()
                                        });
                                    }
                                    else
                                    {
                                        // Builds ResponseModel<modelType> through a constructor
                                        // taking the sample as its single argument, e.g.
                                        // ResponseModel<Order>(sampleOrder), so the documented
                                        // properties are those of the wrapper.
                                        returnObject = Activator.CreateInstance(returnType.MakeGenericType(modelType), returnObject);
                                        responseFormatList.Add(new ResponseTypeFormat()
                                        {
                                            MediaType = "json",
                                            Content = System.Text.Json.JsonSerializer.Serialize(returnObject),
                                            Properties = document.GenerateObject(returnObject.GetType())
                                        });
                                    }
                                }
                                else
                                {
                                    // With no model type, as for a void result or the substituted
                                    // 200 entry, 2.0 documents a ResponseModel<object> carrying
                                    // null.
                                    returnObject = new ResponseModel<object>(null);
                                    responseFormatList.Add(new ResponseTypeFormat()
                                    {
                                        MediaType = "json",
                                        Content = System.Text.Json.JsonSerializer.Serialize(returnObject),
                                        Properties = document.GenerateObject(returnObject.GetType())
                                    });
                                }
                                apiInfo.Responses = responseFormatList;
                            }
                            else
                            {
                                //只有web才会返回modeldata数据
                                if (modeldata != null)
                                {
                                    // Without metadata or a model type, nothing is assigned here
                                    // and apiInfo.Responses keeps whatever value it already had.
                                    Type returnType = modeldata.ModelType;
                                    if (returnType != null)
                                    {
                                        List<ResponseTypeFormat> responseFormatList = new List<ResponseTypeFormat>();
                                        //返回格式
                                        object returnObject = new ObjectGenerator().GenerateObject(returnType);
                                        if (ObjectGenerator.SimpleTypeObjectGenerator.CanGenerateObject(returnType))
                                        {
                                            responseFormatList.Add(new ResponseTypeFormat()
                                            {
                                                MediaType = "text",
                                                Content = returnObject.ToString()
                                            });
                                        }
                                        else
                                        {
                                            responseFormatList.Add(new ResponseTypeFormat()
                                            {
                                                MediaType = "json",
                                                Content = System.Text.Json.JsonSerializer.Serialize(returnObject),
                                                Properties = document.GenerateObject(returnObject.GetType())
                                            });
                                        }
                                        apiInfo.Responses = responseFormatList;
                                    }
                                }
                            }
                        }
                        //提供2.0的返回结果
                        if (version == "2.0" && apiInfo.Responses == null)
                        {
                            apiInfo.Responses = new List<ResponseTypeFormat>()
                            {
                                new ResponseTypeFormat()
                                {
                                     MediaType = "json",
                                      Content = System.Text.Json.JsonSerializer.Serialize(new ResponseModel<object>(null))
                                }
                            };
                        }
                        return apiInfo;
                    }
                }
            }
            // Reached when no description matches both names, including when either name is null
            // or misspelled.
            return null;
        }

        /// <summary>
        /// Upload types are recognised by "IFormFile" anywhere in the full name; for a closed
        /// generic such as IEnumerable&lt;IFormFile&gt; the argument's name appears there too.
        /// Every other type gives its short name lowercased, e.g. Int32 → "int32", List`1 →
        /// "list`1".
        /// </summary>
        private string GetTypeDescription(Type type)
        {
            if (type.FullName.Contains("IFormFile"))
            {
                return "file";
            }
            else
            {
                return type.Name.ToLower();
            }
        }

        /// <summary>
        /// 获取所有的API文档
        /// </summary>
        /// <returns></returns>
        [HttpGet("Index")]
        public ApiDocument Index(string token)
        {
            if (!string.IsNullOrEmpty(token))
            {
                UserContext.SetLoginUser(token);
            }
            var apiAllInfo = new ApiDocument();
            // Builds the catalogue in discovery order: each controller appears once, keyed by
            // name, and each action name appears once within it. Overloads or multi-verb actions
            // therefore keep only the first description's HTTP method.
            foreach (var apiGroup in apiDescriptionGroupCollectionProvider.ApiDescriptionGroups.Items)
            {
                foreach (var apiDescription in apiGroup.Items)
                {
                    ControllerActionDescriptor controllerAction = apiDescription.ActionDescriptor as ControllerActionDescriptor;
                    // Leaves out actions whose declaring type, which is the base class for
                    // inherited actions, has "TmsBaseApi" in its full name, and leaves out this
                    // documentation controller itself.
                    if (controllerAction.MethodInfo.DeclaringType.FullName.Contains("TmsBaseApi") == true || controllerAction.ControllerName == "ApiDocument")
                    {
                        continue;
                    }

                    // The controller's description comes from the XML summary on the controller
                    // class, not on an action.
                    if (apiAllInfo.Controllers.Any(m => m.ControllerName == controllerAction.ControllerName) == false)
                    {
                        apiAllInfo.Controllers.Add(new ApiControllerDescriptor()
                        {
                            ControllerName = controllerAction.ControllerName,
                            Description = controllerAction.ControllerTypeInfo.GetXmlCommentDescribe("summary")
                        });
                    }

                    // Cannot be null, because the block above adds the controller whenever it is
                    // missing.
                    ApiControllerDescriptor controllerInfo = apiAllInfo.Controllers.Find(m => m.ControllerName == controllerAction.ControllerName);

                    if (controllerInfo.Descriptors.Any(m => m.ActionName == controllerAction.ActionName) == false)
                    {
                        // Catalogue entries carry only the method, the names and the description;
                        // routes, parameters and responses are left to GetActionDescriptor.
                        ApiDescriptorModel apiInfo = new ApiDescriptorModel();
                        apiInfo.Method = apiDescription.HttpMethod ?? "POST";
                        apiInfo.ActionName = controllerAction.ActionName;
                        apiInfo.ControllerName = controllerAction.ControllerName;
                        apiInfo.Description = controllerAction.MethodInfo.GetXmlCommentDescribe("summary");
                        controllerInfo.Descriptors.Add(apiInfo);
                    }
                }
            }
            return apiAllInfo;
        }
    }
}
