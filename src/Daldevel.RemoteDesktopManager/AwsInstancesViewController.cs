using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager
{
	public class AwsInstancesViewController : AwsListViewController<AwsInstance>
	{
		public AwsInstancesViewController(EmbeddedAwsViewController awsViewController)
			: base(awsViewController)
		{
		}

		protected override KeyValuePair<string, Func<AwsInstance, string>>[] Columns
		{
			get
			{
				return new[]
				{
					new KeyValuePair<string, Func<AwsInstance, string>>("Name", i => i.Name),
					new KeyValuePair<string, Func<AwsInstance, string>>("Instance ID", i => i.InstanceId),
					new KeyValuePair<string, Func<AwsInstance, string>>("Instance Type", i => i.InstanceType),
					new KeyValuePair<string, Func<AwsInstance, string>>("State", i => i.StateName),
					new KeyValuePair<string, Func<AwsInstance, string>>("Platform", i => i.Platform),
					new KeyValuePair<string, Func<AwsInstance, string>>("Public DNS", i => i.PublicDnsName),
					new KeyValuePair<string, Func<AwsInstance, string>>("Public IP", i => i.IpAddress),
					new KeyValuePair<string, Func<AwsInstance, string>>("Private IP", i => i.PrivateIpAddress),
					new KeyValuePair<string, Func<AwsInstance, string>>("Key Name", i => i.KeyName),
					new KeyValuePair<string, Func<AwsInstance, string>>("Security Groups", i => i.GroupId),
				};
			}
		}

		public AwsInstance CurrentInstance
		{
			get { return CurrentItem; }
		}

		public void StartCurrentInstance()
		{
			Run(AwsManager.StartInstance);
		}

		public void StopCurrentInstance()
		{
			Run(AwsManager.StopInstance);
		}

		public void RebootCurrentInstance()
		{
			Run(AwsManager.RebootInstance);
		}

		public void TerminateCurrentInstance()
		{
			var instance = CurrentInstance;
			if (instance == null || !Kernel.UIService.ShowConfirmationMessage(string.Format("Terminate the instance {0}?", instance.NameOrDnsName)))
			{
				return;
			}

			Run(AwsManager.TerminateInstance);
		}

		protected override void OnSelectionChanged()
		{
			var instance = CurrentInstance;
			if (instance == null)
			{
				AwsViewController.SetControlStatesDeep(null);
				return;
			}

			var state = instance.StateName ?? string.Empty;
			AwsViewController.SetControlStatesDeep(new EmbeddedAwsViewController.AwsActionState
			{
				InstanceCanStart = state == "stopped",
				InstanceCanStop = state == "running",
				InstanceCanReboot = state == "running",
				InstanceCanTerminate = state != "terminated" && state != "shutting-down",
				InstanceCanBeUsedToConnect = state == "running",
			});
		}

		private delegate bool InstanceAction(AwsManager.AwsApiCallInfo info, string instanceId, out AwsManager.AwsErrorInfo error);

		private void Run(InstanceAction action)
		{
			var instance = CurrentInstance;
			if (instance == null)
			{
				return;
			}

			AwsManager.AwsErrorInfo error;
			if (!action(AwsViewController.AwsApiCallInfo, instance.InstanceId, out error) && error != null)
			{
				Kernel.UIService.ShowErrorMessage(MsgResources.TheServerReturnedAnError, error.Message);
				return;
			}

			LoadDataInControls(AwsManager.GetRunningInstancesWrapped(AwsViewController.AwsApiCallInfo, out error));
		}
	}
}
