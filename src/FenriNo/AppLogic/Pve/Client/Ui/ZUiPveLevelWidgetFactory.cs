/*
 * Spawns and despawns level widgets from a tagged pool factory, choosing the pool tag from the
 * level settings and calling Setup on each spawned widget. DeSpawn recomputes the tag from the
 * widget's stored settings, so the object goes back under the tag that matches its level type.
 */
using UnityEngine;
using FenriNo.AppLogic.Pve.Common.Settings;
using FenriNo.AppLogic.Pve.Common.Settings.Ext;
using FenriNo.AppLogic.Settings.Common;
using FenriNo.Common.Utils;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Pve.Client.Ui
{
    public class ZUiPveLevelWidgetFactory : ZNewGlob<ZUiPveLevelWidgetFactory>
    {
        [SerializeField] private ZTaggedPoolFactory _factory;

        public ZUiPveLevelWidget Spawn(ZPveLevelSettings settings, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            string tag = GetTag(settings);
            ZUiPveLevelWidget widget = _factory.Spawn(tag, position, rotation, parent).GetComponent<ZUiPveLevelWidget>();
            widget.Setup(settings);
            return widget;
        }

        public void DeSpawn(ZUiPveLevelWidget widget)
        {
            string tag = GetTag(widget.settings);
            _factory.DeSpawn(tag, widget.gameObject);
        }

        private string GetTag(ZPveLevelSettings settings)
        {
            string tag = string.Empty;
            // Normal levels share the "normal" tag. Other levels look up their boss by
            // settings.context in the boss table and use the lowercased bossId, e.g. a bossId
            // "Golem" gives the tag "golem".
            if (settings != null && settings.type == ZPveLevelSettings.Type.Normal)
            {
                tag = "normal";
            }
            else
            {
                if (settings != null)
                {
                    string id = settings.context;
                    ZPveBossSettings ext = ZSettingsManager.instance.GetSettings<ZPveBossTableSettings>().items.Find(x => x.id == id);
                    tag = ext.bossId.ToLower();
                }
                else
                {
                    //Можно задать дефолтный тег помба, но такого случаться не долже
                    tag = string.Empty;
                }
            }
            return tag;
        }
    }
}
