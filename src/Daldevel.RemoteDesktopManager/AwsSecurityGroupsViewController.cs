using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public class AwsSecurityGroupsViewController : AwsListViewController<AwsManager.AwsSecurityGroup>
	{
		public AwsSecurityGroupsViewController(EmbeddedAwsViewController awsViewController)
			: base(awsViewController)
		{
		}

		protected override KeyValuePair<string, Func<AwsManager.AwsSecurityGroup, string>>[] Columns
		{
			get
			{
				return new[]
				{
					new KeyValuePair<string, Func<AwsManager.AwsSecurityGroup, string>>("Group Name", g => g.GroupName),
					new KeyValuePair<string, Func<AwsManager.AwsSecurityGroup, string>>("Group ID", g => g.GroupId),
					new KeyValuePair<string, Func<AwsManager.AwsSecurityGroup, string>>("VPC ID", g => g.VpcId),
					new KeyValuePair<string, Func<AwsManager.AwsSecurityGroup, string>>("Owner", g => g.OwnerId),
					new KeyValuePair<string, Func<AwsManager.AwsSecurityGroup, string>>("Description", g => g.Description),
				};
			}
		}
	}
}
