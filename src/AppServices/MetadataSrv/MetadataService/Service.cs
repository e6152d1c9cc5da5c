using System;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

namespace IxmeZo.Mseries.MetadataSrv
{
    internal class Service
    {
        private const string channelName = "MetadataService";
        static void Main(string[] args)
        {
            // Instantiate the metadata server.
            MetadataServer application = new MetadataServer();

            // Configure the metadata server.
            string configPath = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            if (configPath.Length == 0) { throw new Exception("configuration file not found"); }
            RemotingConfiguration.Configure(configPath, false);

            int port = 50000;

            IChannel channel;

            // The configuration file may already have registered a channel with this name; a
            // second TCP channel is created only when it has not.
            if (ChannelServices.GetChannel(channelName) == null)
            {
                // Create a hash table for channel properties. We specify a port and a channel name
                // for a new TCP channel into which we register our service.
                System.Collections.Hashtable props = new System.Collections.Hashtable();
                props["name"] = channelName;
                props["port"] = port;

                // Create a provider for our channel. The client and server chains are created automatically. 
                BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                serverProvider.TypeFilterLevel = TypeFilterLevel.Low;

                // Keep the security level at Low, the default: at Full any client of this unauthenticated channel could have
                // arbitrary types deserialized on the server. RemotingException objects still reach the receiving client at Low.
                // At Low the server refuses client objects sent in as callbacks; no member of MetadataServer takes one, so Full is not set.
                //  This is necessary for receiving callback methods as the receiving callback objects need to receive valid RemotingExceptions.

                // Create the TCP Channel port.
                channel = new System.Runtime.Remoting.Channels.Tcp.TcpChannel(props, clientProvider, serverProvider);

                // Register the specified port with the remoting software.
                ChannelServices.RegisterChannel(channel, false);
            }
            // Register its service name
	        RemotingServices.Marshal(application, "IMetadataSrvAdmin");

	        //with the console window closed the service is still running
	        //if we stay here, the Release or Debug build will be ok
	        Console.WriteLine("{0} running on TCP port {1}...", Environment.CommandLine , port);
            Console.WriteLine("Press any key to close...");
	        // Blocks Main here; returning would end the process and stop the service.
	        Console.Read();

            // Look the channel up again by name: the local variable is assigned only when this
            // method created the channel, and this also finds one the configuration file
            // registered.
            channel = ChannelServices.GetChannel(channelName);
            if (channel != null)
            {
                // Stop listening before disconnecting, so no new calls arrive for the object being
                // torn down.
                ChannelServices.UnregisterChannel(channel);
            }
            // Disconnect the remote object from the services.
            RemotingServices.Disconnect(application);
            // Dispose only after Disconnect, so remote callers can no longer reach a disposed
            // server.
            application.Dispose();
        }
    }
}
