using System;
using System.IO;
using System.Net;
using System.Text;

namespace QuaviNor.LicenseServer
{
    /// <summary>
    /// Stand-in for the licence server, which is not here: it listens where QuaviNor's address
    /// setting (QuaviNor_GUI_com_quavinor_license_license) points, on this machine, and always
    /// refuses. A plain POST (YAPI.POHP) gets an empty 200 answer; the SOAP HelloWorld call of the
    /// license proxy gets a HelloWorldResponse whose result is false.
    /// Usage: mono LicenseServer.exe [prefix], the prefix being http://localhost:8731/ by default.
    /// </summary>
    class Program
    {
        const string HelloWorldResponse =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
            "<soap:Body><HelloWorldResponse xmlns=\"http://license.quavinor.example/\">" +
            "<HelloWorldResult>false</HelloWorldResult>" +
            "</HelloWorldResponse></soap:Body></soap:Envelope>";

        static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://localhost:8731/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("Licence server stand-in listening on " + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                new StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] answer = new byte[0];
                if (context.Request.Headers["SOAPAction"] != null)
                {
                    answer = Encoding.UTF8.GetBytes(HelloWorldResponse);
                    context.Response.ContentType = "text/xml; charset=utf-8";
                }
                context.Response.StatusCode = 200;
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }
    }
}
