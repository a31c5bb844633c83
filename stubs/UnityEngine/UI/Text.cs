// Stand-in of the engine: UnityEngine.UI.Text keeps its text and settings; its preferred size is a plain estimate from the text's
// length and the font size (no font is rendered headless).
using System;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public float lineSpacing { get; set; } = 1f;

        /// <summary>Width of the longest line: a full font size per wide (e.g. CJK) character, half of it per narrow one.</summary>
        public virtual float preferredWidth
        {
            get
            {
                float max = 0;
                foreach (var line in Lines())
                {
                    float w = 0;
                    foreach (var ch in line) w += ch < 0x2E80 ? fontSize * 0.5f : fontSize;
                    max = Math.Max(max, w);
                }
                return max;
            }
        }

        /// <summary>One line height (font size times line spacing) per line.</summary>
        public virtual float preferredHeight => Lines().Length * fontSize * lineSpacing;

        public TextGenerator cachedTextGenerator { get; } = new TextGenerator();
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) =>
            new TextGenerationSettings { font = font, color = color, fontSize = fontSize, lineSpacing = lineSpacing, richText = supportRichText, generationExtents = extents };

        string[] Lines() => (text ?? "").Split('\n');
    }
}
