// Stand-in for the engine's immediate-mode GUI: it draws no pixels. The text of the labels and
// buttons drawn in OnGUI is kept per frame for the host (a texture as "(NAME)"), and a button that
// the host clicks by its text returns true once.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public enum FontStyle
    {
        Normal, Bold, Italic, BoldAndItalic
    }

    public enum ScaleMode
    {
        StretchToFill, ScaleAndCrop, ScaleToFit
    }

    public class GUIStyleState
    {
        public Color textColor = Color.white;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap;
        public bool richText = true;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            // Unity's copy constructor gives an independent copy of every setting; this one shares
            // the normal state object with other and leaves hover and richText at their defaults.
            normal = other.normal;
            font = other.font;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
        }

        /// <summary>
        /// Any name gives a new default style here; Unity looks the name up in the current skin's
        /// styles.
        /// </summary>
        public static implicit operator GUIStyle(string name)
        {
            return new GUIStyle();
        }
    }

    public class GUISkin : Object
    {
        public Font font;
        public GUIStyle label = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle box = new GUIStyle();
        public GUIStyle toggle = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
    }

    public class GUIContent
    {
        public string text = string.Empty;
        public Texture image;

        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text;
        }

        public GUIContent(Texture image)
        {
            this.image = image;
        }
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Does nothing here; in Unity it changes GUI.matrix so that controls drawn after it are
        /// rotated about the pivot.
        /// </summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
        }

        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
        }
    }

    public static class GUI
    {
        static List<string> drawing = new List<string>();
        static string pendingClick;
        static bool clickDone;

        public static GUISkin skin = new GUISkin();
        public static int depth;
        public static Color color = Color.white;
        public static Color contentColor = Color.white;
        public static Color backgroundColor = Color.white;
        public static bool enabled = true;

        /// <summary>The texts drawn in the last complete OnGUI pass: labels as they are, buttons in [brackets], textures as (NAME).</summary>
        public static List<string> texts { get; private set; } = new List<string>();

        /// <summary>For the host: the next OnGUI pass presses the first button with this text.</summary>
        public static void Click(string text)
        {
            pendingClick = text;
            clickDone = false;
        }

        /// <summary>True once the button asked for by Click has been pressed.</summary>
        public static bool clicked
        {
            get { return clickDone; }
        }

        internal static void Reset()
        {
            drawing = new List<string>();
            texts = new List<string>();
            pendingClick = null;
        }

        internal static void BeginFrame()
        {
            drawing = new List<string>();
        }

        internal static void EndFrame()
        {
            texts = drawing;
            pendingClick = null;
        }

        internal static void AddText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                drawing.Add(text);
            }
        }

        internal static void AddTexture(Texture image)
        {
            if (image != null)
            {
                drawing.Add("(" + image.name + ")");
            }
        }

        internal static bool AddButton(string text)
        {
            drawing.Add("[" + text + "]");
            if (enabled && pendingClick != null && pendingClick == text)
            {
                pendingClick = null;
                clickDone = true;
                return true;
            }
            return false;
        }

        public static void Label(Rect position, string text) { AddText(text); }
        public static void Label(Rect position, string text, GUIStyle style) { AddText(text); }
        public static void Label(Rect position, Texture image) { AddTexture(image); }
        public static void Label(Rect position, Texture image, GUIStyle style) { AddTexture(image); }
        public static void Label(Rect position, GUIContent content) { AddText(content.text); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { AddText(content.text); }
        public static void Box(Rect position, string text) { AddText(text); }
        public static void Box(Rect position, string text, GUIStyle style) { AddText(text); }
        public static void Box(Rect position, Texture image) { }
        public static void Box(Rect position, Texture image, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { AddTexture(image); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { AddTexture(image); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { AddTexture(image); }
        public static bool Button(Rect position, string text) { return AddButton(text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return AddButton(text); }
        /// <summary>
        /// Recorded as [] and pressed only by Click(""), so the first image button of the pass
        /// takes that click; Unity presses the one under the mouse.
        /// </summary>
        public static bool Button(Rect position, Texture image) { return AddButton(string.Empty); }
        public static bool Button(Rect position, GUIContent content) { return AddButton(content.text); }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { GUI.AddText(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.AddText(text); }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.AddText(content.text); }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.AddText(text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.AddButton(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.AddButton(text); }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return GUI.AddButton(string.Empty); }
        /// <summary>
        /// Returns value unchanged, as nothing here can press it; Unity returns the flipped value
        /// in the pass where the toggle is clicked.
        /// </summary>
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { GUI.AddText(text); return value; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        /// <summary>
        /// The scroll position is returned as given; Unity returns it moved when the user scrolls.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
    }
}
