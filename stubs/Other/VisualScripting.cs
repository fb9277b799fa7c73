// Stand-in for Unity Visual Scripting (Unity.VisualScripting): only its Component.AddComponent extension.
using UnityEngine;

namespace Unity.VisualScripting
{
    public static class ComponentHolderProtocol
    {
        public static T AddComponent<T>(this Component component) where T : Component => component.gameObject.AddComponent<T>();
    }
}
