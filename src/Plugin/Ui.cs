/*
 * Builds one shared set of IMGUI styles with a dark surface and orange accent, plus a drawn icon
 * texture. Init creates every style once, from solid-color textures made by Tex and a framed
 * window texture made by WinTex. Until Init runs, the public style fields stay null. Init copies
 * from GUI.skin, which Unity only allows during OnGUI, so callers run it there before using any
 * style.
 */
using UnityEngine;

namespace KerbalTimesDevMode
{
    // =====================================================================
    //  Visual style: dark surface, ORANGE accent used for actionable color:
    //  buttons, active chips, column labels and headings. Row titles and
    //  static text stay white for readability.
    // =====================================================================
    internal static class Ui
    {
        /// <summary>
        /// The accent colour is used both as text colour and as texture fill, so changing it
        /// recolours headings, buttons, the window frame and the icon together.
        /// </summary>
        private static readonly Color Orange = new Color(1.00f, 0.55f, 0.00f, 1f);
        private static readonly Color Dark   = new Color(0.16f, 0.16f, 0.16f, 1f);
        /// <summary>
        /// Set at the top of Init so later calls return at once and reuse the styles already built.
        /// </summary>
        private static bool ready;

        public static GUIStyle Window, Title, Small, Head, RowName, Dash, Warn;
        public static GUIStyle Btn, BtnBig, Chk, ChkOn, Cell, CellOn, Field, ColHead, ColBtn;

        /// <summary>
        /// A 2x2 texture of one colour is enough, because a style background is stretched to fill
        /// the control. HideAndDontSave keeps it out of the hierarchy and from being unloaded with
        /// the scene.
        /// </summary>
        private static Texture2D Tex(Color c)
        {
            var t = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            var px = new Color[4]; for (int i = 0; i < px.Length; i++) px[i] = c;
            t.SetPixels(px); t.Apply(); t.hideFlags = HideFlags.HideAndDontSave;
            return t;
        }
        /// <summary>
        /// Draws a 2-pixel orange frame around a near-black interior with alpha 0.97.
        /// </summary>
        private static Texture2D WinTex()
        {
            int s = 8;
            var t = new Texture2D(s, s, TextureFormat.RGBA32, false);
            for (int y = 0; y < s; y++)
                for (int x = 0; x < s; x++)
                {
                    // With s = 8, pixels at x or y of 0, 1, 6 or 7 form the frame, leaving a 4x4
                    // interior.
                    bool border = x < 2 || y < 2 || x >= s - 2 || y >= s - 2;
                    t.SetPixel(x, y, border ? Orange : new Color(0.04f, 0.04f, 0.04f, 0.97f));
                }
            t.Apply(); t.hideFlags = HideFlags.HideAndDontSave;
            return t;
        }
        /// <summary>
        /// Replaces the background in all eight states, so no default skin texture shows through on
        /// hover, press, focus or the toggled "on" states.
        /// </summary>
        private static void SetAll(GUIStyle s, Texture2D bg)
        {
            s.normal.background = bg; s.hover.background = bg; s.active.background = bg; s.focused.background = bg;
            s.onNormal.background = bg; s.onHover.background = bg; s.onActive.background = bg; s.onFocused.background = bg;
        }
        /// <summary>
        /// Hover and active share the hover texture, while focused keeps the normal one. The
        /// on-states get the text colours, but onHover and onActive keep the normal background,
        /// because only hover and active are overridden after SetAll.
        /// </summary>
        private static GUIStyle MakeBtn(Texture2D normal, Texture2D hover, Color text, Color textHover, int size, FontStyle fs)
        {
            var s = new GUIStyle(GUI.skin.button);
            SetAll(s, normal); s.hover.background = hover; s.active.background = hover;
            s.fontSize = size; s.fontStyle = fs;
            s.normal.textColor = text; s.hover.textColor = textHover; s.active.textColor = textHover;
            s.onNormal.textColor = text; s.onHover.textColor = textHover; s.onActive.textColor = textHover;
            return s;
        }

        public static void Init()
        {
            if (ready) return; ready = true;
            var surface = Tex(Dark); var orange = Tex(Orange);

            Window = new GUIStyle(GUI.skin.window);
            SetAll(Window, WinTex());
            // A 3-pixel border keeps the 2 orange pixels plus 1 dark pixel at each edge unscaled.
            // Only the middle of the 8-pixel texture stretches, so the frame stays sharp at any
            // window size.
            Window.border = new RectOffset(3, 3, 3, 3);
            Window.padding = new RectOffset(10, 10, 8, 10);

            Title = new GUIStyle(GUI.skin.label);
            Title.fontSize = 17; Title.fontStyle = FontStyle.Bold; Title.alignment = TextAnchor.MiddleCenter;
            Title.normal.textColor = Orange;

            Small = new GUIStyle(GUI.skin.label);
            Small.fontSize = 11; Small.wordWrap = true;
            Small.normal.textColor = new Color(0.7f, 0.7f, 0.7f, 1f);

            Head = new GUIStyle(GUI.skin.label);
            Head.fontSize = 13; Head.fontStyle = FontStyle.Bold;
            Head.normal.textColor = Orange;

            RowName = new GUIStyle(GUI.skin.label);
            RowName.fontSize = 13; RowName.alignment = TextAnchor.MiddleLeft;
            RowName.normal.textColor = Color.white; RowName.clipping = TextClipping.Clip;
            // Copies RowName's size and clipping, then centres the text and greys it for
            // placeholder cells.
            Dash = new GUIStyle(RowName); Dash.alignment = TextAnchor.MiddleCenter;
            Dash.normal.textColor = new Color(0.4f, 0.4f, 0.4f, 1f);

            ColHead = new GUIStyle(GUI.skin.label);
            ColHead.fontSize = 11; ColHead.fontStyle = FontStyle.Bold;
            ColHead.alignment = TextAnchor.MiddleCenter;
            ColHead.normal.textColor = Orange;

            Warn = new GUIStyle(GUI.skin.label);
            Warn.fontSize = 12; Warn.wordWrap = true;
            Warn.normal.textColor = new Color(1f, 0.3f, 0.3f, 1f);

            Btn = MakeBtn(surface, orange, Orange, Color.black, 13, FontStyle.Bold);
            Btn.fixedHeight = 26f;
            ColBtn = MakeBtn(surface, orange, Orange, Color.black, 11, FontStyle.Bold);
            ColBtn.fixedHeight = 20f; ColBtn.padding = new RectOffset(0, 0, 0, 0);
            // The colours are inverted compared with Btn: orange at rest, lighter orange on hover,
            // black text in both cases.
            BtnBig = MakeBtn(orange, Tex(new Color(1f, 0.75f, 0.3f, 1f)), Color.black, Color.black, 15, FontStyle.Bold);
            BtnBig.fixedHeight = 32f;

            // Chk and ChkOn form a pair that the caller picks between by state. ChkOn uses orange
            // for both its normal and hover backgrounds, so a checked box does not change on
            // hover.
            Chk = MakeBtn(surface, Tex(new Color(0.28f, 0.28f, 0.28f, 1f)), Color.white, Color.white, 12, FontStyle.Normal);
            Chk.alignment = TextAnchor.MiddleLeft; Chk.fixedHeight = 22f; Chk.padding = new RectOffset(6, 2, 0, 0);
            ChkOn = MakeBtn(orange, orange, Color.black, Color.black, 12, FontStyle.Bold);
            ChkOn.alignment = TextAnchor.MiddleLeft; ChkOn.fixedHeight = 22f; ChkOn.padding = new RectOffset(6, 2, 0, 0);

            // Zero padding centres a short label within the fixed 20-pixel height, as with ColBtn.
            Cell = MakeBtn(surface, Tex(new Color(0.28f, 0.28f, 0.28f, 1f)), Color.white, Color.white, 13, FontStyle.Bold);
            Cell.fixedHeight = 20f; Cell.padding = new RectOffset(0, 0, 0, 0);
            CellOn = MakeBtn(orange, orange, Color.black, Color.black, 13, FontStyle.Bold);
            CellOn.fixedHeight = 20f; CellOn.padding = new RectOffset(0, 0, 0, 0);

            Field = new GUIStyle(GUI.skin.textField);
            SetAll(Field, Tex(new Color(0.10f, 0.10f, 0.10f, 1f)));
            Field.fontSize = 13; Field.alignment = TextAnchor.MiddleLeft;
            Field.normal.textColor = Color.white;
            // Text turns orange while the field has keyboard focus and stays white otherwise.
            Field.focused.textColor = Orange; Field.hover.textColor = Color.white;
            Field.onNormal.textColor = Color.white; Field.onFocused.textColor = Orange; Field.onHover.textColor = Color.white;
            Field.border = new RectOffset(2, 2, 2, 2); Field.padding = new RectOffset(4, 4, 3, 3);
            Field.fixedHeight = 24f;
        }

        // 38x38 icon: bordered page with a header band, a picture block and text lines
        public static Texture2D MakeIcon()
        {
            // Each call makes a new texture without HideAndDontSave, so the caller owns it.
            // SetPixel counts y from the bottom row, so higher y values lie nearer the top.
            int s = 38; var t = new Texture2D(s, s, TextureFormat.RGBA32, false);
            var bg = new Color(0.05f, 0.05f, 0.05f, 1f);
            for (int y = 0; y < s; y++)
                for (int x = 0; x < s; x++)
                {
                    bool border = x < 2 || y < 2 || x >= s - 2 || y >= s - 2;
                    // For example, the header band covers rows 26–31 and columns 6–31, a 26x6
                    // block just under the top border at rows 36–37.
                    bool header = y >= 26 && y <= 31 && x >= 6 && x <= 31;
                    bool picture = y >= 12 && y <= 22 && x >= 6 && x <= 16;
                    bool sideLines = (y == 20 || y == 16 || y == 12) && x >= 20 && x <= 31;
                    bool bottomLines = (y == 8 || y == 5) && x >= 6 && x <= 31;
                    t.SetPixel(x, y, (border || header || picture || sideLines || bottomLines) ? Orange : bg);
                }
            t.Apply(); return t;
        }
    }
}
