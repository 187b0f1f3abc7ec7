/*
 * Stand-in for the Unity engine's UI, written from the calls that the project's scripts make (not
 * from the engine's own code): graphics, buttons, sliders, toggles, dropdowns, canvases, events,
 * the pointer raycast and scene loading. Nothing is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public delegate void UnityAction();
    public delegate void UnityAction<T>(T value);

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.ToList().ForEach(c => c());
    }

    public class UnityEvent<T>
    {
        List<UnityAction<T>> calls = new List<UnityAction<T>>();
        public void AddListener(UnityAction<T> call) => calls.Add(call);
        public void Invoke(T value) => calls.ToList().ForEach(c => c(value));
    }

    public class AsyncOperation
    {
        public bool allowSceneActivation = true;
        public bool isDone;
        public float progress => isDone ? 1 : 0.9f;
    }
}

namespace UnityEngine.SceneManagement
{
    // The host registers its scenes by name; a load takes place at the start of the next frame.
    public static class SceneManager
    {
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pending;
        static AsyncOperation operation;

        public static void Register(string name, Action build) => scenes[name] = build;
        public static void LoadScene(string name)
        {
            pending = name;
            operation = null;
        }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            pending = name;
            return operation = new AsyncOperation();
        }

        internal static void LoadPending()
        {
            if (pending == null || operation is { allowSceneActivation: false }) return;
            var name = pending;
            pending = null;
            if (operation != null) operation.isDone = true;
            operation = null;
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been registered");
                return;
            }
            Engine.Unload();
            build();
        }
    }
}

namespace UnityEngine.UI
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, MiddleCenter }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        /// <summary>
        /// Each graphic starts with its own empty material, where Unity gives a graphic without one
        /// the shared default material.
        /// </summary>
        public Material material = new Material((Material)null);
        public float alpha = 1;
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// Sets alpha at once, ignoring the duration, where Unity fades over it.
        /// </summary>
        public void CrossFadeAlpha(float value, float duration, bool ignoreTimeScale) => alpha = value;

        public Canvas canvas => gameObject.GetComponentInParent<Canvas>();
    }

    public class Image : Graphic { }
    public class RawImage : Graphic { public Texture texture; }

    // Lines wrap at the rect's width (a glyph is half the font size wide) and each is twice the
    // font size high, times the line spacing.
    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public float lineSpacing = 1;
        public TextAnchor alignment;

        public float preferredHeight
        {
            get
            {
                int perLine = Math.Max(1, (int)(rectTransform.sizeDelta.x / (fontSize * 0.5f)));
                int lines = (text ?? "").Split('\n').Sum(l => Math.Max(1, (l.Length + perLine - 1) / perLine));
                return lines * fontSize * 2 * lineSpacing;
            }
        }
    }

    public struct ColorBlock { public Color normalColor, highlightedColor; }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public ColorBlock colors;
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        float current;
        public float minValue, maxValue = 1;
        public RectTransform handleRect;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float value
        {
            get => current;
            set
            {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Toggle : Behaviour { public bool isOn; }

    public class Dropdown : Behaviour
    {
        int current;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        public int value
        {
            get => current;
            set
            {
                // No clamp to the option count, which Unity's Dropdown applies.
                if (value == current) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public int pointerId;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult { public GameObject gameObject; }

    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        // The active UI objects whose rect holds the pointer, topmost (drawn last) first.
        public void RaycastAll(PointerEventData data, List<RaycastResult> results)
        {
            results.Clear();
            foreach (var g in Engine.Active().Reverse())
            {
                var rect = (RectTransform)g.transform;
                var pos = rect.position;
                if (g.GetComponent<Graphic>() is { enabled: true } &&
                    Math.Abs(data.position.x - pos.x) <= rect.sizeDelta.x / 2 && Math.Abs(data.position.y - pos.y) <= rect.sizeDelta.y / 2)
                    results.Add(new RaycastResult { gameObject = g });
            }
        }
    }
}
