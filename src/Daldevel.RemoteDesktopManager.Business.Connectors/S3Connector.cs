/*
 * Opens an S3 entry as an embedded view registered only with the false flag; failures while
 * building the view are logged.
 */
namespace Daldevel.RemoteDesktopManager.Business.Connectors
{
    using System;
    using Managers;
    using static Daldevel.RemoteDesktopManager.Kernel;
    using Results;
    using Business;

    [ConnectorForConnectionTypeDescriptor(typeof(S3ConnectionTypeDescriptor), false)]
    public class S3Connector : EmbeddedConnector
    {
        #region Constructor

        public S3Connector()
        {
        }

        #endregion

        #region Connectors Method

        protected override IEmbeddedView CreateFrame(EmbeddedConnectionResult connectionResult)
        {
            // An exception from the controller constructor is logged through LogService and not
            // rethrown.
            try
            {
                return new EmbeddedS3ViewController(connectionResult);
            }
            catch (Exception e)
            {
                LogService.LogError(e);
            }

            // Null is reached only after a caught exception, so callers get no frame instead of an
            // error.
            return null;
        }


        #endregion
    }
}
