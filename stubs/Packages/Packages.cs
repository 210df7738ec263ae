// Stand-ins for the small packages the scripts import: NaughtyAttributes (inspector attributes),
// AYellowpaper.SerializedCollections (a serializable Dictionary), Coffee.UIEffects / UIExtensions (UI effects
// that keep their enabled state), Cinemachine (a virtual camera with its noise gain), ScratchCard (mask
// components), and the namespaces PaintIn3D, Board2D, UnityEngine.UIElements and UnityEngine.U2D.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FoldoutAttribute : Attribute
    {
        public FoldoutAttribute(string name) => Name = name;
        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text = null) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition) { }
    }
}

namespace AYellowpaper.SerializedCollections
{
    /// <summary>A Dictionary that Unity's serializer keeps (Instantiate copies its entries).</summary>
    [Serializable]
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializedDictionary() { }
        public SerializedDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }
    }
}

namespace Coffee.UIEffects
{
    public class UIEffect : Behaviour
    {
        public float effectFactor { get; set; } = 1f;
    }

    public class UIEffectTweener : Behaviour
    {
        public bool playOnEnable { get; set; } = true;
    }
}

namespace Coffee.UIExtensions
{
    public class UIParticle : Behaviour
    {
        public float scale { get; set; } = 1f;
    }
}

namespace Cinemachine
{
    public abstract class CinemachineComponentBase : Behaviour { }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain;
        public float m_FrequencyGain = 1f;
    }

    public class CinemachineVirtualCamera : Behaviour
    {
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponent<T>();
    }
}

namespace ScratchCard
{
    public class ScratchCardMaskUGUI : Behaviour { }
    public class ScratchCardMaskUGUIDissolve : Behaviour { }
}

namespace PaintIn3D
{
    public class CwPaintableTexture : Behaviour { }
}

namespace Board2D
{
    public class Board : Behaviour { }
}

namespace UnityEngine.UIElements
{
    public class VisualElement { }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name) => new Sprite(name);
    }
}
