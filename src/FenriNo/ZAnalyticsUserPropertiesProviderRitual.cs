/*
 * Fills analytics user properties with the ritual's status, its ritualIndex and the total orb
 * value. UpdateUserProperties resets all three keys to Empty/0/0 each time and overwrites them
 * only when the ritual manager is set up. GetUserProperties returns the same dictionary, which
 * therefore holds the values from the last update, and is empty before the first one.
 */
using System.Collections.Generic;

using UnityEngine;

using JalriNor.Global;
using JalriNor.Skeleton;
using FenriNo.AppLogic.Ritual.Common.Profile;

namespace FenriNo {
    namespace AppLogic {
        namespace Ritual {
            namespace Client {
                namespace Analytics {
                    public class ZAnalyticsUserPropertiesProviderRitual : MonoBehaviour, ZIAnalyticsUserPropertiesProvider {
                        private Dictionary<string, object> _values = new Dictionary<string, object>();

                        public void UpdateUserProperties() {
                            // Defaults are written first so a manager that is no longer set up
                            // does not leave earlier values behind.
                            _values["melting_status"] = ZProfileDataRitual.State.Empty.ToString();
                            _values["melting_times"] = 0;
                            _values["rating_amount"] = 0;

                            if (ZNewGlob<ZRitualManager>.instance.isSetuped) {
                                _values["melting_status"] = ZNewGlob<ZRitualManager>.instance.state.ToString();
                                _values["melting_times"] = ZNewGlob<ZRitualManager>.instance.profileData.ritualIndex;
                                _values["rating_amount"] = ZNewGlob<ZRitualManager>.instance.totalOrbsValue;
                            }
                        }

                        public Dictionary<string, object> GetUserProperties() {
                            // Returns the live dictionary rather than a copy, so callers see later
                            // updates and can change what is stored.
                            return _values;
                        }
                    }
                }
            }
        }
    }
}
