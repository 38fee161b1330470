using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public class AwsImagesViewController : AwsListViewController<AwsManager.AwsImage>
	{
		public AwsImagesViewController(EmbeddedAwsViewController awsViewController)
			: base(awsViewController)
		{
		}

		protected override KeyValuePair<string, Func<AwsManager.AwsImage, string>>[] Columns
		{
			get
			{
				return new[]
				{
					new KeyValuePair<string, Func<AwsManager.AwsImage, string>>("Name", i => i.Name),
					new KeyValuePair<string, Func<AwsManager.AwsImage, string>>("Image ID", i => i.ImageId),
					new KeyValuePair<string, Func<AwsManager.AwsImage, string>>("Platform", i => i.Platform),
					new KeyValuePair<string, Func<AwsManager.AwsImage, string>>("State", i => i.State),
					new KeyValuePair<string, Func<AwsManager.AwsImage, string>>("Owner", i => i.OwnerId),
					new KeyValuePair<string, Func<AwsManager.AwsImage, string>>("Description", i => i.Description),
				};
			}
		}
	}
}
