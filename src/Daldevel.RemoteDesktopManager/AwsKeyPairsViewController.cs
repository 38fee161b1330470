using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
	public class AwsKeyPairsViewController : AwsListViewController<AwsManager.AwsKeyPair>
	{
		public AwsKeyPairsViewController(EmbeddedAwsViewController awsViewController)
			: base(awsViewController)
		{
		}

		protected override KeyValuePair<string, Func<AwsManager.AwsKeyPair, string>>[] Columns
		{
			get
			{
				return new[]
				{
					new KeyValuePair<string, Func<AwsManager.AwsKeyPair, string>>("Key Name", k => k.KeyName),
					new KeyValuePair<string, Func<AwsManager.AwsKeyPair, string>>("Fingerprint", k => k.KeyFingerprint),
				};
			}
		}
	}
}
