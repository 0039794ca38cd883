// Stand-in for the licence key server that 006's LicensingInfo asks (the setting KeyServer,
// http://127.0.0.1:8081 by default). It always refuses: a product lookup for a key answers
// "notValid", and the computer check of a key answers "Too many uses".
using System;
using System.Net;
using System.Text;

namespace Talsatec.KeyServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8081/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                Console.WriteLine("Key server stand-in refusing every key at " + prefix);
                while (true)
                {
                    var context = listener.GetContext();
                    var path = context.Request.Url.AbsolutePath;
                    string answer = null;
                    if (path.EndsWith("/productfromkey/findProduct.php"))
                        answer = "<result><notValid /></result>";
                    else if (path.EndsWith("/licensing/license1.php"))
                        answer = "<license><result>Too many uses</result></license>";
                    context.Response.StatusCode = answer == null ? 404 : 200;
                    context.Response.ContentType = "text/xml";
                    var body = Encoding.UTF8.GetBytes(answer ?? "");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
        }
    }
}
