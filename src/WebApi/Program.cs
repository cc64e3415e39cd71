/*
 * Starts the web service: registers controller services, builds the app, maps attribute-routed
 * controller endpoints, then blocks serving requests until shutdown.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace SCM.WebApi
{
    /// <summary>
    /// 服务的启动入口
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            // Services must be registered before Build, after which the collection is read-only.
            builder.Services.AddControllers();
            var app = builder.Build();
            app.MapControllers();
            app.Run();
        }
    }
}
