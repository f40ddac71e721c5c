// Stand-in for the country lookup service (URLBuilder.ipInfo, e.g. ipinfo.io/country) and the game
// server that TestServerRequest posts device info to: one small local HTTP server on 127.0.0.1.
//   GET  /country  the caller's country code from a table keyed by client IP, as plain text "VN\n"
//   POST /echo     the posted JSON echoed back
// Port: first argument, else STUB_SERVER_PORT, else 8765. Runs until killed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

public static class Program
{
    static readonly Dictionary<string, string> countryByIp = new Dictionary<string, string>
    {
        { "127.0.0.1", "VN" },
        { "::1", "VN" },
    };

    const string UnknownCountry = "US";

    public static void Main(string[] args)
    {
        string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("STUB_SERVER_PORT");
        if (string.IsNullOrEmpty(port)) port = "8765";

        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + port);

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
                context.Response.Abort();
            }
        }
    }

    static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath;
        int status = 200;
        string contentType = "text/plain";
        string body;

        if (request.HttpMethod == "GET" && path == "/country")
        {
            string ip = request.RemoteEndPoint.Address.ToString();
            string code;
            if (!countryByIp.TryGetValue(ip, out code)) code = UnknownCountry;
            body = code + "\n";
        }
        else if (request.HttpMethod == "POST" && path == "/echo")
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            contentType = "application/json";
        }
        else
        {
            status = 404;
            body = "not found\n";
        }

        Console.WriteLine(request.HttpMethod + " " + path + " -> " + status);
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
