using TFTPServer;
using Xunit;

namespace Service.Tests
{
    /// <summary>
    /// Service start and stop through the client: Instance starts the service (through the Service Control Manager
    /// stand-in in stubs/ServiceController, which runs TFTPService.exe under mono-service), sees its transfers and stops it.
    /// </summary>
    public class InstanceServiceControlTests
    {
        [Fact]
        public void Instance_StartsTheService_SeesItsTransfers_AndStopsIt()
        {
            // This test runs its own service, so it is not in the "service" collection.
            using (var host = new ServiceHost())
            using (var client = new Tftp())
            using (var probe = new Tftp())
            {
                host.Write(new Cfg());
                byte[] content = host.CreateFile("instance.bin", 700);

                try
                {
                    Assert.True(Instance.Start());
                    Assert.True(Instance.Started);
                    ServiceHost.Wait(() => { try { return Instance.GetRemoteObject().Test(); } catch (System.Runtime.Remoting.RemotingException) { return false; } }, "the remote object");
                    // The remote object answers before the UDP sockets are bound, so port 69 is
                    // polled separately.
                    ServiceHost.Wait(() => probe.Request(Tftp.Numbered(Tftp.ACK, 0), 300) != null, "an answer on UDP 69"); // its sockets bind a moment later

                    Assert.Equal(content, client.Get("instance.bin"));
                    ServiceHost.WaitForLogItem(i => i.OpCode == "GET" && i.Message.Contains("instance.bin"));

                    // The result of this Stop is what the test checks.
                    Assert.True(Instance.Stop());
                }
                finally
                {
                    // Runs even after a failed assertion, so no service stays on UDP 69 for later
                    // tests; its result is not checked.
                    Instance.Stop();
                }
                Assert.False(Instance.Started);
            }
        }
    }
}
