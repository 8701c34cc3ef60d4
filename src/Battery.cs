namespace WiMax
{
	//
	// Last battery report of the analyzer
	//
	static class Battery
	{
		public static byte Flags = 0;
		public static ushort Percent = 0;
		public static ushort BatteryVoltage = 0;
		public static ushort SupplyVoltage = 0;
		public static bool Low = false;

		//
		// Low: below 10 percent with no supply above the battery voltage
		//
		public static void LoadSupplyVoltage(ushort voltage)
		{
			SupplyVoltage = voltage;
			Low = Percent < 10 && SupplyVoltage <= BatteryVoltage;
		}
	}
}
