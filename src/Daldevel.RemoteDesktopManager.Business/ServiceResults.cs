using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
	public enum BatchActionCategory
	{
		Generic,
		Web,
	}

	public enum BatchActionResultStatus
	{
		Success,
		Warning,
		Failure,
	}

	public enum BatchActionPuttyRebexConnectionType
	{
		Putty,
		Rebex,
	}

	/// <summary>
	/// What a batch action works on: the selected entries and the one being done.
	/// </summary>
	public class BatchActionParameter
	{
		public List<Connection> Connections { get; } = new List<Connection>();

		public Connection CurrentConnection { get; set; }
	}

	/// <summary>
	/// The outcome of a batch action on one entry.
	/// </summary>
	public class BatchActionResult
	{
		public Guid ConnectionId { get; set; }

		public BatchActionResultStatus Status { get; set; }

		public string Message { get; set; } = string.Empty;
	}

	/// <summary>
	/// The outcomes of a batch action on all the selected entries.
	/// </summary>
	public class BatchActionResults
	{
		private readonly List<BatchActionResult> results = new List<BatchActionResult>();

		public BatchActionParameter Parameter { get; set; }

		public BatchActionResult[] Results
		{
			get { return results.ToArray(); }
		}

		public int ResultCount
		{
			get { return results.Count; }
		}

		public void Add(BatchActionResult result)
		{
			if (result != null)
			{
				results.Add(result);
			}
		}
	}

	/// <summary>
	/// The value the user picked in an outside vault for a dynamic credential entry (its id and its name).
	/// </summary>
	public class CredentialDynamicParameterBrowseResult
	{
		public CredentialDynamicParameterBrowseResult(bool result)
			: this(result, string.Empty, string.Empty)
		{
		}

		public CredentialDynamicParameterBrowseResult(bool result, string value, string description)
		{
			Result = result;
			Value = value ?? string.Empty;
			Description = description ?? string.Empty;
		}

		public bool Result { get; private set; }

		public string Value { get; private set; }

		public string Description { get; private set; }
	}

	/// <summary>
	/// A report the program can produce.
	/// </summary>
	public abstract partial class ReportDescriptor
	{
		public abstract Guid ReportID { get; }

		public abstract string Name { get; }

		public virtual bool IsCustomizable
		{
			get { return false; }
		}

		public virtual string CssFilename
		{
			get { return string.Empty; }
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// A criterion of the advanced search: what it searches and its name.
	/// </summary>
	public class SearchDescriptor
	{
		public SearchDescriptor(SearchItemType searchItemType, string name)
		{
			SearchItemType = searchItemType;
			Name = name;
		}

		public SearchItemType SearchItemType { get; private set; }

		public string Name { get; private set; }

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// One record of a Keeper vault as the picker lists it.
	/// </summary>
	public class KeeperRecord
	{
		public string Uid { get; set; }

		public string Title { get; set; }

		public string Folder { get; set; }

		public string Login { get; set; }

		public string Password { get; set; }

		public string Url { get; set; }
	}

	/// <summary>
	/// The answer of a Passportal server to the user's sign-in.
	/// </summary>
	public class PassPortalRequestUserResult
	{
		public bool Response { get; set; }

		public string Message { get; set; }

		/// <summary>The API key and secret the server gives the signed-in user, to ask for access tokens.</summary>
		public string Key { get; set; }

		public string Secret { get; set; }
	}
}
