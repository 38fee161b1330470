using System;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
    public partial class BatchEditSecurityGroupViewController
    {
        /// <summary>Puts each entry in the chosen security group (none when no group is chosen).</summary>
        public Action<Connection> EditAction
        {
            get
            {
                var securityGroup = SecurityGroup;
                return connection =>
                {
                    if (connection != null)
                    {
                        connection.SecurityGroup = securityGroup;
                    }
                };
            }
        }
    }
}
