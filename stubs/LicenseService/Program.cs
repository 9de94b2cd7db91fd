// Stand-in for the licence service: runs LicenseServiceStandIn until Ctrl+C or until the process
// is stopped.
using System;
using System.Threading;

namespace LicenseService
{
    public static class Program
    {
        /// <summary>
        /// Listens only where the add-in's setting points (127.0.0.1:5085).
        /// </summary>
        public static void Main()
        {
            using (var service = new LicenseServiceStandIn())
            using (var stop = new ManualResetEventSlim())
            {
                service.Start();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                Console.WriteLine("Refusing every request on " + LicenseServiceStandIn.DefaultPrefix);
                stop.Wait();
            }
        }
    }
}
