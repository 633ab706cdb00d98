// Starts the stand-in application server: NavigationServer.exe PORT
using System;
using System.ServiceModel;
using System.Threading;
using DpnavBridge.ServiceReference;

namespace NavigationServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            var host = new ServiceHost(typeof(NavigationService));
            host.AddServiceEndpoint(typeof(INavigationService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + args[0] + "/INavigationService");
            host.Open();
            Console.WriteLine("Listening on port " + args[0]);
            // Runs until killed, whatever becomes of standard input.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
