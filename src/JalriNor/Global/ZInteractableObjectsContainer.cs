using System.Collections.Generic;
using JalriNor.Skeleton;
using UnityEngine;

namespace JalriNor.Global {
    /// <summary>
    /// Finds the objects a help or tutorial arrow can point at by their names: those registered
    /// under a name first, then any live game object of that name.
    /// </summary>
    public class ZInteractableObjectsContainer : ZNewGlob<ZInteractableObjectsContainer> {
        private readonly Dictionary<string, GameObject> _objects = new Dictionary<string, GameObject>();

        public void Register(string objectName, GameObject target) {
            _objects[objectName] = target;
        }

        public void Unregister(string objectName) {
            _objects.Remove(objectName);
        }

        /// <summary>
        /// Null when no object has that name.
        /// </summary>
        public GameObject GetObject(string objectName) {
            GameObject result;
            if (!_objects.TryGetValue(objectName, out result) || result == null) {
                result = GameObject.Find(objectName);
            }
            return result;
        }
    }
}
