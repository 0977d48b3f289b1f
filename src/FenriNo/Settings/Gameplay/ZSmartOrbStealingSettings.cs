/*
 * Holds a map from integer keys to float probabilities; the constructor replaces the null default
 * with an empty dictionary.
 */
using System;
using System.Collections.Generic;


namespace FenriNo.Settings.Gameplay
{
	[Serializable]
    public class ZSmartOrbStealingSettings
    {
        public Dictionary<Int32, Single> probabilities = null;

		public ZSmartOrbStealingSettings ()
        {
            probabilities = new Dictionary<Int32, Single> ();
        }
    }
}
