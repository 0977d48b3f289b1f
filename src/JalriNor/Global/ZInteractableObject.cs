using JalriNor.Skeleton;
using UnityEngine;
using UnityEngine.UI;

namespace JalriNor.Global {
    /// <summary>
    /// A button a help or tutorial arrow can point at: the container finds it by its name, and a
    /// press of it sends "interactable_object_click_event" with that name.
    /// </summary>
    public class ZInteractableObject : MonoBehaviour {
        [SerializeField]
        private string _objectName;

        private void Start() {
            ZNewGlob<ZInteractableObjectsContainer>.instance.Register(_objectName, gameObject);
            GetComponent<Button>().onClick.AddListener(() => this.SendEvent("interactable_object_click_event", "interactable_object_name", _objectName));
        }
    }
}
