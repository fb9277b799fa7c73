// Stand-in for Odin Inspector (Sirenix.OdinInspector): its serialized base classes, plain here.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    public class SerializedScriptableObject : ScriptableObject
    {
    }
}
