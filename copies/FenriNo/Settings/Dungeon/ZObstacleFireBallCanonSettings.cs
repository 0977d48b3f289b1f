/*
 * Obstacle that adds ballAttack, default -1, and turnCountToGenerateFireBall, default 5; DoClone
 * copies both, so a clone keeps edited values instead of falling back to those defaults.
 */
using System;


namespace FenriNo.Settings.Dungeon
{
	/// <summary>
	/// Настройки препятствия "Дробомет".
	/// </summary>
	[Serializable]
	public class ZObstacleFireBallCanonSettings : ZObstacleBaseSettings
	{
		#region exposed fields
		public Int32 ballAttack = -1;
		public Int32 turnCountToGenerateFireBall = 5;
		#endregion

		#region overrides
		protected override ZRoomObjectBaseSettings DoClone ()
		{
			return new ZObstacleFireBallCanonSettings { ballAttack = ballAttack, turnCountToGenerateFireBall = turnCountToGenerateFireBall };
		}
		#endregion
	}
}
