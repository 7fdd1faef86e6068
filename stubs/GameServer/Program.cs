// Stand-in for the game studio's server: answers the switches and refuses every licence (sign) check.
using System;
using System.IO;
using System.Net;
using System.Text;

// Arguments: [port, default 5080] [switches file, default switches.json next to the program]
int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
string switchesPath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "switches.json");
string prefix = "http://127.0.0.1:" + port + "/";

HttpListener listener = new HttpListener();
listener.Prefixes.Add(prefix);
listener.Start();
Console.WriteLine("GameServer listening on " + prefix);

while (true)
{
    HttpListenerContext context = listener.GetContext();
    HttpListenerRequest request = context.Request;
    string path = request.Url.AbsolutePath;
    bool post = request.HttpMethod == "POST";
    int status = 200;
    string body;
    if (post && path == "/gamestudio/app/crossEncryption")
    {
        body = File.ReadAllText(switchesPath);
    }
    else if (post && path == "/gamestudio/app/antiCheatVerification")
    {
        // A licence server stand-in never accepts.
        body = "{\"resultCode\":99,\"message\":\"sign check refused\"}";
    }
    else
    {
        status = 404;
        body = "";
    }

    try
    {
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
        Console.WriteLine(request.HttpMethod + " " + path + " -> " + status);
    }
    catch (Exception e)
    {
        // E.g. a POST without Content-Length, which the listener has answered itself (411).
        Console.WriteLine(request.HttpMethod + " " + path + " -> not answered (" + e.GetType().Name + ")");
    }
}
