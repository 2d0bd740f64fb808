// Stand-in for android.text.Layout, StaticLayout and TextPaint: text broken into lines no wider
// than the layout, words kept whole where they fit, drawn with the paint's font.
using System;
using System.Collections.Generic;
using Android.Graphics;

namespace Android.Text
{
    public class TextPaint : Paint
    {
        public TextPaint()
        {
        }

        public TextPaint(PaintFlags flags) : base(flags)
        {
        }
    }

    public abstract class Layout : Java.Lang.Object
    {
        public enum Alignment
        {
            AlignNormal,
            AlignOpposite,
            AlignCenter,
        }
    }

    public class StaticLayout : Layout
    {
        readonly List<string> lines;
        readonly TextPaint paint;
        readonly Alignment alignment;

        StaticLayout(List<string> lines, TextPaint paint, int width, Alignment alignment)
        {
            this.lines = lines;
            this.paint = paint;
            this.alignment = alignment;
            Width = width;
        }

        public int Width { get; }

        public int LineCount => lines.Count;

        public int Height => (int)Math.Ceiling(lines.Count * paint.FontSpacing);

        public float GetLineMax(int line) => paint.MeasureText(lines[line]);

        public void Draw(Canvas canvas)
        {
            for (var i = 0; i < lines.Count; i++)
            {
                var x = alignment switch
                {
                    Alignment.AlignCenter => (Width - GetLineMax(i)) / 2,
                    Alignment.AlignOpposite => Width - GetLineMax(i),
                    _ => 0,
                };
                canvas.DrawText(lines[i], x, i * paint.FontSpacing - paint.Ascent(), paint);
            }
        }

        internal static List<string> BreakLines(Paint paint, string text, float width, int maxLines)
        {
            var result = new List<string>();
            foreach (var paragraph in text.Split('\n'))
            {
                var line = "";
                foreach (var word in paragraph.Split(' '))
                {
                    var candidate = line.Length == 0 ? word : line + " " + word;
                    // Breaks only at spaces and newlines, and a word wider than the width is kept
                    // whole on a line of its own, overflowing it; Android's StaticLayout breaks
                    // such a word and follows Unicode line-break rules.
                    if (line.Length > 0 && paint.MeasureText(candidate) > width)
                    {
                        result.Add(line);
                        line = word;
                    }
                    else
                    {
                        line = candidate;
                    }
                }
                result.Add(line);
            }
            if (result.Count > maxLines)
                result.RemoveRange(maxLines, result.Count - maxLines);
            return result;
        }

        public sealed class Builder : Java.Lang.Object
        {
            readonly string text;
            readonly TextPaint paint;
            readonly int width;
            int maxLines = int.MaxValue;
            Alignment alignment = Alignment.AlignNormal;

            Builder(string text, TextPaint paint, int width)
            {
                this.text = text;
                this.paint = paint;
                this.width = width;
            }

            public static Builder Obtain(string source, int start, int end, TextPaint paint, int width) => new Builder(source.Substring(start, end - start), paint, width);

            public Builder SetMaxLines(int maxLines)
            {
                this.maxLines = maxLines;
                return this;
            }

            public Builder SetAlignment(Alignment alignment)
            {
                this.alignment = alignment;
                return this;
            }

            public StaticLayout Build() => new StaticLayout(BreakLines(paint, text, width, maxLines), paint, width, alignment);
        }
    }
}

namespace Android.Text
{
    /// <summary>
    /// Text that can carry styling spans; here, the text alone.
    /// </summary>
    public class SpannableString : Java.Lang.Object
    {
        readonly string text;

        public SpannableString(string source)
        {
            text = source;
        }

        public override string ToString() => text;
    }
}
