namespace FenriNo.AppLogic.Dungeon.Common.Profile
{
	using System;
	using System.Collections.Generic;
	using FenriNo.AppLogic.Profile.Common;


	#region class ZProfileDataDungeon

	/// <summary>
	/// Profile: Dungeon Data.
	/// </summary>   
	[Serializable]
	public class ZProfileDataDungeon : ICloneable
    {
		/// <summary>
		/// Gold generator settings.
		/// </summary>
		public ZProfileDataDungeonGoldGenerator goldGenerator;

		/// <summary>
		/// Orbs generator settings.
		/// </summary>
		public ZProfileDataDungeonOrbsGenerator orbsGenerator;

		/// <summary>
		/// Base orb probability.
		/// </summary>
		public ZProfileDataDungeonBaseOrbProbability baseOrbProbability;

		/// <summary>
		/// Orb booster.
		/// </summary>
		public ZProfileDataDungeonOrbBooster orbBooster;

		/// <summary>
		/// Dictionary that contains room objects of dungeons with its respective grades.
		/// </summary>
		public Dictionary<string, int> objectsGrades;


		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public ZProfileDataDungeon()
		{
			// All parts are created up front so a new profile never has null sub-objects for Clone
			// to dereference.
			this.goldGenerator = new ZProfileDataDungeonGoldGenerator();
			this.orbsGenerator = new ZProfileDataDungeonOrbsGenerator();
			this.baseOrbProbability = new ZProfileDataDungeonBaseOrbProbability();
			this.orbBooster = new ZProfileDataDungeonOrbBooster();
            this.objectsGrades = new Dictionary<string, int>();
		}


		/// <summary>
		/// Creates a new object that is a copy of this instance.
		/// </summary>
		/// <returns>A copy of this instance.</returns>
		public object Clone()
		{
			// Each sub-object is cloned, so changes to the copy do not reach the source; Clone
			// throws if any part was set to null.
			ZProfileDataDungeon dataClone =
				new ZProfileDataDungeon()
				{
					goldGenerator = this.goldGenerator.Clone() as ZProfileDataDungeonGoldGenerator,
                    orbBooster = this.orbBooster.Clone() as ZProfileDataDungeonOrbBooster,
                    orbsGenerator = this.orbsGenerator.Clone() as ZProfileDataDungeonOrbsGenerator,
                    baseOrbProbability = this.baseOrbProbability.Clone() as ZProfileDataDungeonBaseOrbProbability
				};

            foreach (var kvp in this.objectsGrades)
            {
                // Null or empty keys are dropped, so the clone may hold fewer entries than the
                // source.
                if(string.IsNullOrEmpty(kvp.Key))
                    continue;

                // A distinct string instance is used as the key in the cloned dictionary.
                string key = string.Copy(kvp.Key);
                dataClone.objectsGrades[key] = kvp.Value;
            }

			return dataClone;
		}
    }


    #endregion
}
