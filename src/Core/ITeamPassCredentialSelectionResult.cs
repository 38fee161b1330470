namespace Core
{
	public interface ITeamPassCredentialSelectionResult
	{
		string AccountID { get; set; }

		string AccountName { get; set; }

		bool Cancel { get; set; }

		string Login { get; set; }

		string Password { get; set; }
	}
}
