/*
 * Recolors the chest-parts particles by giving them the material stored under the given chest type
 * key.
 */
using UnityEngine;
using JalriNor.Global;

namespace FenriNo.AppLogic.Reward.Client.Ui
{
	public class ZUiRewardChestParticlesWidget : ZUiBaseWidget
	{
		[SerializeField]
		private StringMaterialDictionary _dictStringMaterial;

		[SerializeField]
		private ParticleSystem _particleSystemChestParts;

		private void Reset()
		{
			// Unity calls Reset when the component is added or reset in the editor, which leaves
			// an empty material map.
			_dictStringMaterial = new StringMaterialDictionary();
		}

		public void Setup(string chestType)
		{
			_particleSystemChestParts.GetComponent<Renderer>().material = _dictStringMaterial[chestType];
		}
	}
}
