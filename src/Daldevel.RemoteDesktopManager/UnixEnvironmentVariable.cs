namespace Daldevel.RemoteDesktopManager
{
	public class UnixEnvironmentVariable
	{
		public UnixEnvironmentVariable(string name, string value)
		{
			Name = name;
			Value = value;
		}

		/// <summary>
		/// The name as a shell command holds it, $NAME.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Its value on this computer.
		/// </summary>
		public string Value { get; private set; }
	}
}
