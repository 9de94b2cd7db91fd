// Stand-in for the licence service: runs LicenseServiceStandIn until Ctrl+C, until the process
// is killed, or until standard input closes.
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
                // Input empty from the start (/dev/null, as a background job or CI gets) is not a
                // request to stop; input that ends later, a closed pipe or Ctrl+D, is.
                new Thread(() =>
                {
                    if (Console.In.ReadLine() != null)
                    {
                        while (Console.In.ReadLine() != null)
                        {
                        }
                        stop.Set();
                    }
                }) { IsBackground = true }.Start();
                Console.WriteLine("Refusing every request on " + prefix);
                stop.Wait();
            }
        }
    }
}
