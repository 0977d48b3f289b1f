using System;
using System.Collections.Generic;
using System.Linq;
using FenriNo.Common.Utils.SpriteAnimation;
using FenriNo.Common.View;
using FenriNo.Settings.Dungeon;
using UnityEngine;

namespace FenriNo.Gameplay.View.Dungeon
{
    /// <summary>
    /// The prefabs of a room skin. The game ships no art, so each prefab is built on first use: a
    /// game object named after the view holding the view controller made for that settings type
    /// (the controller whose settings type argument it is), and, where the view switches looks by
    /// grade, a look that can be animated.
    /// </summary>
    public class ZRoomViewSkinPrefabs : MonoBehaviour
    {
        private static Dictionary<Type, Type> _viewTypes;

        private readonly Dictionary<Type, ZRoomItemViewController> _prefabs = new Dictionary<Type, ZRoomItemViewController>();

        /// <summary>
        /// Null when the game has no view for that settings type.
        /// </summary>
        public ZRoomItemViewController GetPrefab(Type settingsType)
        {
            ZRoomItemViewController prefab;
            if (!_prefabs.TryGetValue(settingsType, out prefab))
            {
                Type viewType;
                if (viewTypes.TryGetValue(settingsType, out viewType))
                {
                    var prefabObject = new GameObject(viewType.Name);
                    prefabObject.transform.SetParent(transform, false);
                    prefab = (ZRoomItemViewController)prefabObject.AddComponent(viewType);
                    foreach (var levelViewController in prefabObject.GetComponentsInChildren<ZLevelViewController>(true))
                    {
                        var look = new GameObject("look");
                        look.transform.SetParent(levelViewController.transform, false);
                        levelViewController.AddLevel(0f, look);
                        look.AddComponent<SpriteRenderer>();
                        look.AddComponent<Animator>();
                        look.AddComponent<ZSpriteAnimationController>();
                    }
                }

                _prefabs[settingsType] = prefab;
            }

            return prefab;
        }

        private static Dictionary<Type, Type> viewTypes
        {
            get
            {
                if (_viewTypes == null)
                {
                    _viewTypes = new Dictionary<Type, Type>();
                    var itemTypes = typeof(ZRoomItemViewController).Assembly.GetTypes()
                        .Where(x => !x.IsAbstract && typeof(ZRoomItemViewController).IsAssignableFrom(x));
                    foreach (var itemType in itemTypes)
                    {
                        var settingsType = GetSettingsType(itemType);
                        if (settingsType != null && !_viewTypes.ContainsKey(settingsType))
                        {
                            _viewTypes[settingsType] = itemType;
                        }
                    }
                }

                return _viewTypes;
            }
        }

        /// <summary>
        /// The type argument of the nearest generic base that is a room object or cell settings type.
        /// </summary>
        private static Type GetSettingsType(Type viewType)
        {
            for (var type = viewType.BaseType; type != null; type = type.BaseType)
            {
                if (type.IsGenericType)
                {
                    var argument = type.GetGenericArguments()[0];
                    if (typeof(ZRoomObjectBaseSettings).IsAssignableFrom(argument) || typeof(ZRoomCellBaseSettings).IsAssignableFrom(argument))
                    {
                        return argument;
                    }
                }
            }

            return null;
        }
    }
}
