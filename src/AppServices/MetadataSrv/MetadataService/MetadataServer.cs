using System;

namespace IxmeZo.Mseries.MetadataSrv
{
    /// <summary>
    /// The metadata server object that Service publishes at tcp://host:50000/IMetadataSrvAdmin.
    /// </summary>
    public class MetadataServer : MarshalByRefObject, IDisposable
    {
        // Keep the published object alive until Service disconnects it: no lease expiry.
        public override object InitializeLifetimeService()
        {
            // A null lease means no expiry; clients see it as null from GetLifetimeService.
            return null;
        }

        public void Dispose()
        {
        }
    }
}
