/*
 * Runs the web service in memory through WebApplicationFactory, adds the test project's
 * controllers to it, and checks the JSON that the ApiDocument endpoints return for them. Through
 * IClassFixture, xUnit builds one ApiFactory and one host for all tests in ApiDocumentTests, and
 * each test gets a client from it. The tests read the controller list from /ApiDocument/Index and
 * single actions from /ApiDocument/GetActionDescriptor. They expect the summaries and param text
 * written on OrderController.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using SCM.Contract.Common.WebApi;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Xunit;

namespace SCM.WebApi.Tests
{
    /// <summary>
    /// 启动服务，并加入用户的控制器
    /// </summary>
    public class ApiFactory : WebApplicationFactory<Program>
    {
        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // AddApplicationPart makes MVC discover controllers in this test assembly, which the
            // service's own assembly does not reference. Without it, OrderController would not be
            // found.
            builder.ConfigureServices(services => services.AddControllers().AddApplicationPart(typeof(OrderController).Assembly));
        }
    }

    public class ApiDocumentTests : IClassFixture<ApiFactory>
    {
        private readonly HttpClient client;

        public ApiDocumentTests(ApiFactory factory)
        {
            client = factory.CreateClient();
        }

        [Fact]
        public async Task IndexListsUserControllersWithSummaries()
        {
            ApiDocument document = await client.GetFromJsonAsync<ApiDocument>("/ApiDocument/Index?token=abc");

            // Exactly one controller must be listed, and its name drops the Controller suffix.
            ApiControllerDescriptor controller = Assert.Single(document.Controllers);
            Assert.Equal("Order", controller.ControllerName);
            Assert.Equal("订单接口", controller.Description);
            // Ping is public and routed through TmsBaseApiController, yet it must be left out,
            // while the three actions declared on OrderController itself are listed.
            Assert.DoesNotContain(controller.Descriptors, m => m.ActionName == "Ping");
            ApiDescriptorModel save = controller.Descriptors.Single(m => m.ActionName == "Save");
            Assert.Equal("POST", save.Method);
            Assert.Equal("保存订单", save.Description);
            Assert.Equal("查找订单", controller.Descriptors.Single(m => m.ActionName == "Find").Description);
            Assert.Equal("订单列表", controller.Descriptors.Single(m => m.ActionName == "List").Description);
        }

        [Fact]
        public async Task PostWithComplexParameterIsJsonWithPropertyTree()
        {
            ApiDescriptorModel action = await client.GetFromJsonAsync<ApiDescriptorModel>(
                "/ApiDocument/GetActionDescriptor?controllerName=Order&actionName=Save&token=abc");

            // The path follows the [controller]/[action] route template on OrderController.
            Assert.Equal("Order/Save", action.RelativePath);
            Assert.Equal("POST", action.Method);
            ApiDescriptorParameterModel parameter = Assert.Single(action.Parameters);
            Assert.Equal("order", parameter.Name);
            Assert.Equal("订单内容", parameter.Description);
            // A complex Order parameter on a POST action is expected as json. Its sample value is
            // expected to hold the Code key, and its property tree to carry Code's XML
            // description.
            Assert.Equal("json", parameter.MediaType);
            Assert.Equal("order", parameter.TypeName);
            Assert.Contains("\"Code\":", parameter.Value);
            Assert.Contains(parameter.Properties, m => m.Name == "Code" && m.Description == "订单号");
            ResponseTypeFormat response = Assert.Single(action.Responses);
            // Save returns a string, and the expected response media type for that is text.
            Assert.Equal("text", response.MediaType);
        }

        [Fact]
        public async Task Version2WrapsComplexResponseAndSimpleParameterIsForm()
        {
            ApiDescriptorModel action = await client.GetFromJsonAsync<ApiDescriptorModel>(
                "/ApiDocument/GetActionDescriptor?controllerName=Order&actionName=Find&version=2.0");

            ApiDescriptorParameterModel parameter = Assert.Single(action.Parameters);
            // The simple string parameter of the GET action Find is expected as form, with a
            // non-empty sample value.
            Assert.Equal("form", parameter.MediaType);
            Assert.False(string.IsNullOrEmpty(parameter.Value));
            ResponseTypeFormat response = Assert.Single(action.Responses);
            Assert.Equal("json", response.MediaType);
            // Under version 2.0, the Order that Find returns is expected wrapped in an object
            // whose Data property holds the sample. Its property tree nests Order's nodes under
            // Data.
            Assert.StartsWith("{\"Data\":{\"Code\":", response.Content);
            Assert.Contains(Assert.Single(response.Properties, m => m.Name == "Data").Properties, m => m.Name == "Code");
        }

        [Fact]
        public async Task UnknownActionGivesNoContent()
        {
            HttpResponseMessage response = await client.GetAsync("/ApiDocument/GetActionDescriptor?controllerName=Order&actionName=Missing");

            // An action name the controller lacks must give 204 No Content.
            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
        }
    }
}
