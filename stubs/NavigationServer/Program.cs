// Starts the stand-in application server: NavigationServer.exe PORT
using System;
using System.ServiceModel;
using System.Threading;
using DpnavBridge.ServiceReference;

namespace NavigationServer
{
    public static class Program
    {
        /// <summary>
        /// Hosts NavigationService on this machine at the address that ServiceWrapper builds.
        /// </summary>
        public static ServiceHost Open(string port)
        {
            var host = new ServiceHost(typeof(NavigationService));
            host.AddServiceEndpoint(typeof(INavigationService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/INavigationService");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            var host = Open(args[0]);
            Console.WriteLine("Listening on port " + args[0]);
            // Runs until killed, whatever becomes of standard input.
            Thread.Sleep(Timeout.Infinite);
            GC.KeepAlive(host);
        }
    }
}
