/*
 * Offers the AWS host types that appear in the host/value list passed to the constructor, and
 * shows the text paired with whichever type is selected. SetAvailableHosts builds the bindable
 * HostTypes array and picks a default. Setting SelectedHostType then calls SetSelectedHost, which
 * uses IsCurrentValue to find the matching pair and publishes its text through the textValue
 * binding. If the controller is built from a handle or coder, the list is null, and HostTypes and
 * the host text stay unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Client;
using Client.Scaffolds;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Foundation;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager
{
	[Register("AwsCreateConnectionOptionsViewController")]
	public class AwsCreateConnectionOptionsViewController : BaseViewController
	{
		/// <summary>
		/// Pairs each host type with its host text; duplicates of a key resolve to the first match
		/// in SetSelectedHost.
		/// </summary>
		private readonly List<KeyValuePair<AwsHostType, string>> availableHostTypes;
		private NSArray hostTypes;
		private EnumValueModel hostType;
		private string hostText;

		public AwsCreateConnectionOptionsViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public AwsCreateConnectionOptionsViewController(NSCoder coder) : base(coder)
		{
		}

		public AwsCreateConnectionOptionsViewController(List<KeyValuePair<AwsHostType, string>> availableHostTypes) : base("AwsCreateConnectionOptionsView", NSBundle.MainBundle)
		{
			this.availableHostTypes = availableHostTypes;
			this.SetAvailableHosts();
		}

		[Export("hostTypes")]
		public NSArray HostTypes
		{
			get => this.hostTypes;
			set
			{
				this.WillChangeValue("hostTypes");
				this.hostTypes = value;
				this.DidChangeValue("hostTypes");
			}
		}

		[Export("selectedHostType")]
		private EnumValueModel SelectedHostType
		{
			get => this.hostType;
			set
			{
				this.WillChangeValue("selectedHostType");
				this.hostType = value;
				// Runs inside the will/did notification pair, so bound observers see the new
				// selection and its host text together.
				this.SetSelectedHost();
				this.DidChangeValue("selectedHostType");
			}
		}

		public string SelectedHost => this.hostValue;

		[Export("textValue")]
		private string hostValue
		{
			get => this.hostText;
			set
			{
				this.WillChangeValue("textValue");
				this.hostText = value;
				this.DidChangeValue("textValue");
			}
		}

		public AwsCreateConnectionOptionsView View => (AwsCreateConnectionOptionsView) base.View;

		public void SetAvailableHosts()
		{
			if (this.availableHostTypes == null)
			{
				return;
			}

			var hostTypesToAdd = new List<AwsHostType>();

			// Collects every enum value the list lacks; these are then filtered out, leaving only
			// listed types.
			foreach (AwsHostType hostType in Enum.GetValues(typeof(AwsHostType)))
			{
				if (!this.availableHostTypes.Any(x => x.Key == hostType))
				{
					hostTypesToAdd.Add(hostType);
				}
			}

			this.HostTypes = NSArray.FromObjects(UIHelper.GetEnumValues<AwsHostType>().ToManagedArray<EnumValueModel>()
				.Where(x => !hostTypesToAdd.Contains((AwsHostType) x.Value)).ToArray());

			// Defaults to the entry whose numeric value is 0. If that type is not in the list, the
			// selection becomes null and IsCurrentValue then matches nothing.
			this.SelectedHostType = this.HostTypes.ToManagedArray<EnumValueModel>().FirstOrDefault(x => x.Value == 0);
		}


		private bool IsCurrentValue(KeyValuePair<AwsHostType, string> host)
		{
			if (this.SelectedHostType != null)
			{
				return (int) host.Key == this.SelectedHostType.Value;
			}

			return false;
		}

		private void SetSelectedHost()
		{
			if (this.availableHostTypes == null)
			{
				return;
			}

			// When no pair matches, FirstOrDefault yields the default pair with a null Value,
			// which is passed through NullToEmpty.
			this.hostValue = this.availableHostTypes.FirstOrDefault(IsCurrentValue).Value.NullToEmpty();
		}
	}
}
