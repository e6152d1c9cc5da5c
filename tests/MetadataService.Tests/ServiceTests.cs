/*
 * Runs the metadata service as a separate process, waits for its start-up line, then calls its
 * published server object through a client TCP channel. After checks on the live proxy, one line
 * written to the service's standard input makes it exit with code 0, and the same proxy must then
 * fail. The client channel is removed in a finally block.
 */
using System;
using System.Diagnostics;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Security;
using Xunit;

namespace IxmeZo.Mseries.MetadataSrv.Tests
{
    public class ServiceTests
    {
        private class Callback : MarshalByRefObject { }

        [Fact]
        public void ServiceStartsServesAndClosesOnALine()
        {
            ProcessStartInfo info = new ProcessStartInfo(typeof(MetadataServer).Assembly.Location)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (Process service = Process.Start(info))
            {
                // Reading this line blocks until the service reports it is listening, so
                // connecting below does not race its start-up.
                Assert.EndsWith("running on TCP port 50000...", service.StandardOutput.ReadLine());

                TcpChannel client = new TcpChannel();
                ChannelServices.RegisterChannel(client, false);
                try
                {
                    MetadataServer server = (MetadataServer)Activator.GetObject(
                        typeof(MetadataServer), "tcp://localhost:50000/IMetadataSrvAdmin");
                    Assert.Equal(typeof(MetadataServer).FullName, server.ToString());
                    // Null matches MetadataServer.InitializeLifetimeService returning null, so the
                    // object has no lease.
                    Assert.Null(server.GetLifetimeService());
                    // The channel deserializes at type filter level Low: a client object sent by reference is refused.
                    Assert.Throws<SecurityException>(() => server.Equals(new Callback()));

                    service.StandardInput.WriteLine();
                    Assert.True(service.WaitForExit(30000));
                    Assert.Equal(0, service.ExitCode);
                    Assert.ThrowsAny<Exception>(() => server.ToString());
                }
                finally
                {
                    ChannelServices.UnregisterChannel(client);
                }
            }
        }
    }
}
