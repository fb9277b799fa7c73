/*
 * Builds Unity objects and assets from code and fills their serialized fields by reflection,
 * letting a whole scene be assembled without the editor. Most helpers return what they create, and
 * Set returns its target, so calls chain: a component is added with Add, filled by a row of Set
 * calls, then handed on to other Set calls. Go is the base of Box, Text and Image, each of which
 * creates a new GameObject under the given parent.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// What a Unity scene file holds, written as code: game objects, components and their serialized values.
    /// </summary>
    public static class Build
    {
        /// <summary>
        /// Layer indices used by Box; Mask turns them into bit masks, so InteractLayer 6 gives 64
        /// and PcLayer 7 gives 128.
        /// </summary>
        public const int InteractLayer = 6;
        public const int PcLayer = 7;

        /// <summary>
        /// DeclaredOnly makes each GetField look at one class only; Set walks the base classes
        /// itself, which also reaches private fields of base classes that a plain inherited lookup
        /// would not return.
        /// </summary>
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Sets a serialized field, or the backing field of a [field: SerializeField] property, as Unity's
        /// deserialization does.
        /// </summary>
        public static T Set<T>(this T target, string name, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                // Tries the plain field name first, then the backing field name form of an
                // auto-property, so Set("Price", ...) also fills a property marked [field:
                // SerializeField].
                var field = type.GetField(name, AnyInstance) ?? type.GetField($"<{name}>k__BackingField", AnyInstance);
                if (field != null)
                {
                    // Primitive fields get the value converted, so an int fills a float field: Set
                    // on a float with 2 stores 2f. Enums, structs and references are not primitive
                    // and are stored as given, so their type must already match or SetValue throws
                    // ArgumentException.
                    var isNumber = value is IConvertible && field.FieldType.IsPrimitive;
                    field.SetValue(target, isNumber ? Convert.ChangeType(value, field.FieldType) : value);
                    return target;
                }
            }

            // Reached only when no class in the chain declares the name in either form, so a
            // misspelt field name fails here instead of being skipped.
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// Parents without keeping world position and then sets localPosition, so position is
        /// relative to the parent; with a null parent the object stays at the root and position is
        /// in world space. ui adds a RectTransform at creation, which Text and Image rely on.
        /// </summary>
        public static GameObject Go(string name, Transform parent = null, Vector3 position = default, bool ui = false)
        {
            var go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = position;
            return go;
        }

        public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

        public static GameObject Box(string name, Transform parent, Vector3 position, Vector3 size, int layer)
        {
            var go = Go(name, parent, position);
            go.layer = layer;
            go.Add<BoxCollider>().size = size;
            return go;
        }

        public static TMP_Text Text(string name, Transform parent, string text = "")
        {
            var label = Go(name, parent, ui: true).Add<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        public static Image Image(string name, Transform parent, float fill = 1f)
        {
            var image = Go(name, parent, ui: true).Add<Image>();
            image.fillAmount = fill;
            return image;
        }

        public static GameObject Hidden(this GameObject go)
        {
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Example: Mask(InteractLayer) is 1 &lt;&lt; 6 = 64; the int converts implicitly to
        /// LayerMask.
        /// </summary>
        public static LayerMask Mask(int layer) => 1 << layer;

        /// <summary>
        /// 4410 mono samples at 44100 Hz make a clip 0.1 s long, named so clips can be told apart.
        /// </summary>
        public static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

        public static T Asset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        /// <summary>
        /// Two colour keys at times 0 and 1 blend from one colour to the other, with alpha held at
        /// 1 at both ends.
        /// </summary>
        public static Gradient Gradient(Color from, Color to)
        {
            var gradient = new Gradient();
            gradient.SetKeys(new[] { new GradientColorKey(from, 0), new GradientColorKey(to, 1) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
            return gradient;
        }

        /// <summary>
        /// Each call makes a new Material with the Standard shader named by material, so no two
        /// renderers share one.
        /// </summary>
        public static MeshRenderer Mesh(GameObject go, string material)
        {
            var renderer = go.Add<MeshRenderer>();
            renderer.material = new Material(Shader.Find("Standard")) { name = material };
            return renderer;
        }
    }
}
