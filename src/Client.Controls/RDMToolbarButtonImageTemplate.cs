namespace Client.Controls
{
	public enum RDMToolbarButtonImageTemplate
	{
		None,
		Refresh,
		Search,
	}
}
