// Stands in for the PasswordBox client library: an account (a site and its credentials) of a PasswordBox vault.
namespace PasswordBoxManagement
{
	public class Account
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string Username { get; set; }

		public string Password { get; set; }

		public string Url { get; set; }

		public string Group { get; set; }

		public override string ToString()
		{
			return Name;
		}
	}
}
