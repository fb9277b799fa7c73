/*
 * An editor-made config mapping meme types to display styles; a style holds a font color that
 * defaults to white, and Odin serializes the dictionary.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "MemeTypesStylesConfig", menuName = "Configs/MemeTypesStyles")]
public sealed class MemeTypesStylesConfig : SerializedScriptableObject
{
    [field: SerializeField] public Dictionary<SingleMemeType, Style> Styles { get; private set; } = new();

    [System.Serializable]
    public sealed class Style
    {
        public Color fontColor = Color.white;
    }
}
