// Stand-in for the Unity engine: immediate-mode GUI. Nothing is drawn: each control is recorded in
// Host.gui with its screen rect, and a button or toggle reports a click when the left mouse button
// goes up this frame inside it. Groups, scroll views and areas offset their controls (the mouse
// wheel scrolls the scroll view under the cursor); GUILayout stacks controls top-down in its area.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Records each immediate-mode control in the host's GUI list with its screen rect instead of
    /// drawing it. Groups, scroll views and layout areas only shift where later controls land. A
    /// button or toggle counts as clicked when the left mouse button is released inside its rect.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter }

    public enum ScaleMode { StretchToFill, ScaleToFit }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
        public TextAnchor alignment;
        public bool wordWrap;
        public int fontSize;
        public Vector2 contentOffset;
        public float fixedWidth, fixedHeight;

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            normal = other.normal; hover = other.hover; active = other.active;
            alignment = other.alignment; wordWrap = other.wordWrap; fontSize = other.fontSize;
            contentOffset = other.contentOffset; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
        }

        /// <summary>Lines of text at about half the font size per character, wrapped to the width.</summary>
        public float CalcHeight(GUIContent content, float width)
        {
            float size = fontSize > 0 ? fontSize : 13;
            int perLine = System.Math.Max(1, (int)(width / (size * 0.5f)));
            int lines = 0;
            foreach (string line in (content.text ?? "").Split('\n'))
                lines += wordWrap ? 1 + line.Length / perLine : 1;
            return lines * size * 1.25f;
        }
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text) { this.text = text; }
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle(), box = new GUIStyle(), button = new GUIStyle();
    }

    public static class GUI
    {
        static GUISkin current;
        static readonly GUISkin builtIn = new GUISkin();
        static readonly Stack<Vector2> offsets = new Stack<Vector2>();
        public static Color color = Color.white, contentColor = Color.white;
        public static int depth;

        public static GUISkin skin
        {
            get { return current ?? builtIn; }
            set { current = value; }
        }

        internal static void BeginPass()
        {
            offsets.Clear();
            offsets.Push(Vector2.zero);
            GUILayout.areas.Clear();
            current = null;
        }

        internal static Rect Record(string kind, Rect rect, string text, Texture texture)
        {
            Vector2 offset = offsets.Count > 0 ? offsets.Peek() : Vector2.zero;
            Rect screen = new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height);
            Host.gui.Add(new GuiRecord { kind = kind, text = text, texture = texture, rect = screen, color = color });
            return screen;
        }

        /// <summary>
        /// A release inside the rect counts as a click even when the press began elsewhere, unlike
        /// Unity, which reports a click only to the control that took the press.
        /// </summary>
        internal static bool Clicked(Rect screen)
        {
            return Input.GetMouseButtonUp(0) && screen.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        }

        public static void Label(Rect position, string text) { Record("Label", position, text, null); }

        /// <summary>
        /// The style argument is ignored here, unlike Unity, where it sets the look and any fixed
        /// size; the same holds for the style overloads of Box and Button.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text, null); }

        public static void Box(Rect position, string text) { Record("Box", position, text, null); }

        public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text, null); }

        public static bool Button(Rect position, string text) { return Clicked(Record("Button", position, text, null)); }

        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }

        public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, null, image); }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }

        public static void BeginGroup(Rect position) { offsets.Push(offsets.Peek() + new Vector2(position.x, position.y)); }

        public static void EndGroup() { if (offsets.Count > 1) offsets.Pop(); }

        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
        {
            // The mouse wheel over the view scrolls it: a notch down (axis -0.1) scrolls 60 pixels down.
            float wheel = Input.GetAxis("Mouse ScrollWheel");
            Rect screen = new Rect(position.x + offsets.Peek().x, position.y + offsets.Peek().y, position.width, position.height);
            if (wheel != 0 && screen.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
                scrollPosition.y = Mathf.Clamp(scrollPosition.y - wheel * 600, 0, Mathf.Max(0, viewRect.height - position.height));
            offsets.Push(offsets.Peek() + new Vector2(position.x - scrollPosition.x, position.y - scrollPosition.y));
            return scrollPosition;
        }

        public static void EndScrollView() { EndGroup(); }
    }

    public static class GUILayout
    {
        internal static readonly Stack<Rect> areas = new Stack<Rect>();

        public static void BeginArea(Rect screenRect) { areas.Push(screenRect); }

        public static void EndArea() { if (areas.Count > 0) areas.Pop(); }

        static Rect Next(GUIStyle style, float height)
        {
            Rect area = areas.Count > 0 ? areas.Pop() : new Rect(0, 0, Screen.width, Screen.height);
            if (style != null && style.fixedHeight > 0) height = style.fixedHeight;
            Rect rect = new Rect(area.x, area.y, style != null && style.fixedWidth > 0 ? style.fixedWidth : area.width, height);
            areas.Push(new Rect(area.x, area.y + height + 4, area.width, area.height - height - 4));
            return rect;
        }

        public static bool Button(string text) { return Button(text, null); }

        public static bool Button(string text, GUIStyle style) { return GUI.Clicked(GUI.Record("Button", Next(style, 20), text, null)); }

        public static bool Toggle(bool value, string text) { return GUI.Clicked(GUI.Record("Toggle", Next(null, 20), text, null)) ? !value : value; }

        public static void Box(Texture image, GUIStyle style) { GUI.Record("Box", Next(style, image == null ? 20 : image.height), null, image); }
    }
}
