// Stand-in for the Urovo handheld's power control (Urovo.Device), which can't be had here.
// It keeps only whether the Bluetooth power, which the reader's link needs, is on.
namespace Urovo
{
	public static class Device
	{
		internal static bool bthOn = false;

		public static void BthPowerOn()
		{
			bthOn = true;
		}

		public static void BthPowerOff()
		{
			bthOn = false;
		}
	}
}
