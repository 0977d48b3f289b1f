/*
 * Serializable sealed map that adds nothing to the base id and rarity.
 */
using System;

namespace FenriNo.AppLogic.Defence.Common.Settings {

[Serializable]
public class ZDefenceMapSealedSettings : ZDefenceMapBaseSettings {

}

}
