using System;

namespace JalriNor.LocalNotifications
{
	/// <summary>
	/// A notification the device shows at fireTime (UTC) while the game is not running: its id,
	/// title and message, and whether it flashes the light, plays a sound or vibrates.
	/// </summary>
	public class ZLocalNotification
	{
		public int id;
		public string title;
		public string message;
		public bool hasLight;
		public bool hasSound;
		public bool hasVibration;
		public DateTime fireTime;
	}
}
