namespace Daldevel.RemoteDesktopManager.Business
{
	public enum InventoryMemoryType
	{
		Unknow = 0,
		DDR = 20,
		DDR2 = 21,
		DDR3 = 24,
		DDR4 = 26,
		LPDDR = 27,
		LPDDR2 = 28,
		LPDDR3 = 29,
		LPDDR4 = 30,
		DDR5 = 34,
		LPDDR5 = 35,
	}
}
