/*
 * RDMO to-do store adding nothing to the shared to-do base class.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources.RDMO
{
    public class RDMOTodoSubDataSource : TodoSubDataSource
    {
        public RDMOTodoSubDataSource()
        {
        }
    }
}
