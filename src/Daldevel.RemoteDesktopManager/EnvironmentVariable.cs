namespace Daldevel.RemoteDesktopManager
{
	public class EnvironmentVariable
	{
		public EnvironmentVariable(string name, string example)
		{
			Name = name;
			Example = example;
		}

		/// <summary>
		/// The name as a field holds it, %NAME%.
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Its value on this computer.
		/// </summary>
		public string Example { get; private set; }
	}
}
