using Daldevel.RemoteDesktopManager.Business;

namespace Core
{
	public class Credential
	{
		public string Description { get; set; }

		public string Domain { get; set; }

		public string Password { get; set; }

		public string UserName { get; set; }

		/// <summary>The values come from an outside vault rather than from the entry itself.</summary>
		public bool IsFromExternalSource { get; set; }

		/// <summary>The outside account the values come from; null while it is not known.</summary>
		public ExternalAccount ExternalAccount { get; set; }

		public bool IsEmpty
		{
			get { return string.IsNullOrEmpty(UserName) && string.IsNullOrEmpty(Password) && string.IsNullOrEmpty(Domain); }
		}

		/// <summary>The credentials that ConnectionManager extracts from an entry (the entry's own values).</summary>
		public static implicit operator Credential(CredentialInfo info)
		{
			if (info == null)
			{
				return null;
			}

			return new Credential
			{
				Description = info.Description,
				Domain = info.Domain,
				Password = info.Password,
				UserName = info.UserName,
			};
		}
	}
}
