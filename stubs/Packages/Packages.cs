// Stand-ins for the small packages the scripts import: NaughtyAttributes (inspector attributes),
// AYellowpaper.SerializedCollections (a serializable Dictionary), Coffee.UIEffects / UIExtensions (UI effects
// that keep their enabled state), Cinemachine (a virtual camera with its noise gain), ScratchCard (a mask that
// the pointer's drags scratch off, raising its completion once), and the namespaces PaintIn3D, Board2D,
// UnityEngine.UIElements and UnityEngine.U2D.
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
    /// <summary>
    /// A layer to scratch off a UI element: while enabled, the pointer's drags over its RectTransform scratch the
    /// cells of a coarse grid they pass over; once the scratched share reaches completeThreshold, onCompleted is
    /// raised, once.
    /// </summary>
    public class ScratchCardMaskUGUI : Behaviour, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IDragHandler
    {
        const int Grid = 8;

        /// <summary>The share of the layer (0 to 1) to scratch off.</summary>
        public float completeThreshold = 0.8f;

        /// <summary>Raised when the scratched share first reaches completeThreshold.</summary>
        public UnityEngine.Events.UnityEvent onCompleted = new UnityEngine.Events.UnityEvent();

        readonly bool[] scratched = new bool[Grid * Grid];
        int count;

        float progress => (float)count / scratched.Length;

        public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData) => Scratch(eventData.position, eventData.position);

        public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData) => Scratch(eventData.position - eventData.delta, eventData.position);

        /// <summary>Scratches the cells along the stroke between two screen points, a quarter of a cell apart.</summary>
        void Scratch(Vector2 from, Vector2 to)
        {
            if (progress >= completeThreshold)
                return;
            var rt = (RectTransform)transform;
            Rect r = rt.rect;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, from, Camera.main, out Vector2 a);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, to, Camera.main, out Vector2 b);
            int samples = 1 + (int)(Vector2.Distance(a, b) * Grid * 4 / Mathf.Min(r.width, r.height));
            for (int i = 0; i <= samples; i++)
            {
                Vector2 p = Vector2.Lerp(a, b, (float)i / samples);
                if (!r.Contains(p))
                    continue;
                int cell = (int)((p.y - r.yMin) / r.height * Grid) * Grid + (int)((p.x - r.xMin) / r.width * Grid);
                if (!scratched[cell])
                {
                    scratched[cell] = true;
                    count++;
                }
            }
            if (progress >= completeThreshold)
                onCompleted.Invoke();
        }
    }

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
