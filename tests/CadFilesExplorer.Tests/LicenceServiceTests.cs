using System;
using System.Net;
using System.Net.Sockets;
using CadFilesExplorer.Options;
using LicenseService;
using Newtonsoft.Json.Linq;
using Xunit;
using S = Lookup.Strings;

namespace CadFilesExplorer.Tests
{
    public class LicenceServiceTests
    {
        private static JObject Request() => new JObject { [S.cn()] = "test", [S.Cy()] = "machine" };

        [Fact]
        public void TheStandInRefusesRegistration()
        {
            // The stand-in listens where the setting points (the base address of the register call).
            using (var service = new LicenseServiceStandIn())
            {
                service.Start();

                ServiceResponse response = ApiClient.FetchDataFromPostRequest(S.dk(), Request());

                Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
                Assert.Contains(S.dM(), response.Message);
                Assert.NotEqual(ApiClient.OkMessage, response.Message);
                Assert.DoesNotContain(S.dm(), response.Message);
            }
        }

        [Fact]
        public void NoServiceGivesAFailedResponseInsteadOfAThrow()
        {
            // Port 0 lets the system pick a free port. Stopping the listener at once leaves
            // nothing listening there for the request below.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // Must come back as a failed response rather than throw; any status but OK passes.
            ServiceResponse response = ApiClient.FetchDataFromPostRequest($"http://127.0.0.1:{port}/register", Request());

            Assert.NotEqual(HttpStatusCode.OK, response.StatusCode);
            Assert.NotEqual(ApiClient.OkMessage, response.Message);
        }
    }
}
