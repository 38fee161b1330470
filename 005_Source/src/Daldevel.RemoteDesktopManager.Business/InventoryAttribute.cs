// InventoryAttribute: on a property of the inventory model, how the report shows it: hidden, with a suffix (a unit),
// as the name of a value of an enum, or in a format.
using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	[AttributeUsage(AttributeTargets.Property)]
	public class InventoryAttribute : Attribute
	{
		public bool Hide { get; set; }

		public string Sufix { get; set; }

		public Type EnumType { get; set; }

		public InventoryAttributeFormat Format { get; set; }
	}
}
