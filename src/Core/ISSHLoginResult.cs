namespace Core
{
	public interface ISSHLoginResult
	{
		bool Cancel { get; set; }

		string Password { get; set; }

		string UserName { get; set; }
	}
}
