// Stand-in for the licence service: runs LicenseServiceStandIn until Ctrl+C or until the process
// is stopped.
using System;
using System.Threading;

namespace LicenseService
{
    public static class Program
    {
        /// <summary>
        /// The optional first argument is the listener prefix, e.g. http://127.0.0.1:5085/.
        /// </summary>
        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : LicenseServiceStandIn.DefaultPrefix;
            using (var service = new LicenseServiceStandIn())
            using (var stop = new ManualResetEventSlim())
            {
                service.Start(prefix);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                Console.WriteLine("Refusing every request on " + prefix);
                stop.Wait();
            }
        }
    }
}
