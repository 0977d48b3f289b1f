/*
 * Room object settings for a hero that starts with health 6, attack 1 and field of view 4 as
 * components, each read back through a property that fetches the component by type.
 */
using System;

using FenriNo.Settings.Dungeon;

namespace FenriNo.Settings.Hero
{
    [Serializable]
    public class ZHeroSettings : ZRoomObjectBaseSettings
    {
        public ZFieldOfViewComponentSettings fieldOfView
        {
            get
            {
                return this.GetComponent<ZFieldOfViewComponentSettings>();
            }
        }

        public ZHealthComponentSettings health
        {
            get
            {
                return this.GetComponent<ZHealthComponentSettings>();
            }
        }

        public ZAttackComponentSettings attack
        {
            get
            {
                return this.GetComponent<ZAttackComponentSettings>();
            }
        }

        public ZHeroSettings()
        {
            var healthComponent = new ZHealthComponentSettings { baseValue = 6 };
            var attackComponent = new ZAttackComponentSettings { baseValue = 1 };
            var fieldOfView = new ZFieldOfViewComponentSettings { baseValue = 4 };
            
            this.components.Add(healthComponent);
            this.components.Add(attackComponent);
            this.components.Add(fieldOfView);
        }

        protected override ZRoomObjectBaseSettings DoClone()
        {
            // Hands back a new hero, whose constructor already adds the three default components.
            return new ZHeroSettings();
        }
    }
}
