/*
 * One weighted option of room counts and skin inside an unseal settings entry.
 */
using FenriNo.Settings.Core;
using System;

namespace FenriNo.AppLogic.Defence.Common.Settings
{
    [Serializable]
    public class ZDefenceMapRoomsRangeSettings
    {
        public ZRange<int> rooms;
        public int skin;
        public float weight;
    }
}
