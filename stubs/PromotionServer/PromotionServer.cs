// Stand-in for the promotion config server: on 127.0.0.1 (port given, 8765 by default), it answers
// the config request with the JSON of promotion.json and serves a blank placeholder PNG for the
// image. The game reaches it as a proxy (HTTP_PROXY=http://127.0.0.1:PORT), so the addresses in
// the code stay as they are.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class PromotionServer
{
    public static WebApplication Start(int port)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        var app = builder.Build();
        string dir = AppContext.BaseDirectory;
        app.Use((context, next) =>
        {
            Console.WriteLine("promotion server: GET " + context.Request.Path + context.Request.QueryString);
            return next(context);
        });
        app.MapGet("/promotion.php", () => Results.Text(File.ReadAllText(Path.Combine(dir, "promotion.json")), "application/json"));
        app.MapGet("/images/{name}.png", (string name) => Results.File(File.ReadAllBytes(Path.Combine(dir, "banner.png")), "image/png"));
        app.Urls.Add("http://127.0.0.1:" + port);
        app.Start();
        return app;
    }

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
        Start(port).WaitForShutdown();
    }
}
