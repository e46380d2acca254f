/*
 * Stand-in for the game's web server (menueweb.php): serves on 127.0.0.1, by default on the port
 * that src/Resources/Common/Plugins/keys.xml names in ServerUrl, until it is stopped.
 * Usage: MenueWeb [PORT]
 */
using System;
using System.Threading;

static class Program
{
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : MenueWebServer.DefaultPort;
        using (MenueWebServer server = new MenueWebServer(port))
        {
            Console.WriteLine("MenueWeb listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
