/*
 * Defines the three connection states a session can report.
 */
namespace Daldevel.iTerm
{
	public enum SessionStatus
	{
		/// <summary>
		/// Being first, Connected is zero, the default status value.
		/// </summary>
		Connected,
		Disconnected,
		Connecting
	}
}
