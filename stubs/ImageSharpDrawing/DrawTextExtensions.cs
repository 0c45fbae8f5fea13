// Stand-in for SixLabors.ImageSharp.Drawing's DrawText (no usable version is served here): only the overload that Img calls.
using System;
using System.Collections.Generic;
using System.Numerics;
using SixLabors.Fonts;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using Font = SixLabors.Fonts.Font;

namespace SixLabors.ImageSharp.Drawing.Processing
{
    /// <summary>
    /// Draws text: SixLabors.Fonts lays it out and hands over the glyph outlines, which are filled
    /// (non-zero winding, with anti-aliased edges) in the given colour on the image.
    /// </summary>
    public static class DrawTextExtensions
    {
        /// <summary>
        /// The context's Antialias setting and BlendPercentage are not applied here: edges are
        /// always anti-aliased and the overlay is drawn at opacity 1. ImageSharp.Drawing's DrawText
        /// takes both from the context's options.
        /// </summary>
        public static IImageProcessingContext DrawText(this IImageProcessingContext source, string text, Font font, Color color, PointF location)
        {
            Size size = source.GetCurrentSize();
            OutlineCollector outlines = new OutlineCollector();
            SixLabors.Fonts.TextRenderer.RenderTextTo(outlines, text, new TextOptions(font) { Origin = new Vector2(location.X, location.Y) });

            float[] coverage = Fill(outlines.Edges, size.Width, size.Height);
            Rgba32 pixel = color.ToPixel<Rgba32>();
            using (Image<Rgba32> overlay = new Image<Rgba32>(size.Width, size.Height))
            {
                for (int y = 0; y < size.Height; y++)
                {
                    for (int x = 0; x < size.Width; x++)
                    {
                        float c = Math.Min(1f, coverage[y * size.Width + x]);
                        if (c > 0)
                        {
                            overlay[x, y] = new Rgba32(pixel.R, pixel.G, pixel.B, (byte)Math.Round(pixel.A * c));
                        }
                    }
                }
                source.DrawImage(overlay, new Point(0, 0), 1f);
            }
            return source;
        }

        /// <summary>
        /// Per pixel coverage of the closed outlines, sampled on four scan lines per pixel row.
        /// </summary>
        private static float[] Fill(List<Vector4> edges, int width, int height)
        {
            const int subLines = 4;
            float[] coverage = new float[width * height];
            List<KeyValuePair<float, int>> crossings = new List<KeyValuePair<float, int>>();
            for (int y = 0; y < height; y++)
            {
                for (int s = 0; s < subLines; s++)
                {
                    float sy = y + (s + 0.5f) / subLines;
                    crossings.Clear();
                    foreach (Vector4 e in edges)
                    {
                        // e holds (x1, y1, x2, y2); an edge counts where it spans the scan line.
                        if ((e.Y <= sy && e.W > sy) || (e.W <= sy && e.Y > sy))
                        {
                            float x = e.X + (sy - e.Y) * (e.Z - e.X) / (e.W - e.Y);
                            crossings.Add(new KeyValuePair<float, int>(x, e.W > e.Y ? 1 : -1));
                        }
                    }
                    crossings.Sort((a, b) => a.Key.CompareTo(b.Key));
                    int winding = 0;
                    for (int i = 0; i < crossings.Count - 1; i++)
                    {
                        winding += crossings[i].Value;
                        if (winding != 0)
                        {
                            AddSpan(coverage, y * width, width, crossings[i].Key, crossings[i + 1].Key, 1f / subLines);
                        }
                    }
                }
            }
            return coverage;
        }

        private static void AddSpan(float[] coverage, int row, int width, float x0, float x1, float weight)
        {
            x0 = Math.Max(0, x0);
            x1 = Math.Min(width, x1);
            for (int px = (int)Math.Floor(x0); px < x1 && px < width; px++)
            {
                float covered = Math.Min(px + 1, x1) - Math.Max(px, x0);
                if (covered > 0)
                {
                    coverage[row + px] += covered * weight;
                }
            }
        }

        /// <summary>
        /// Receives the glyph outlines from SixLabors.Fonts and flattens their curves into edges.
        /// </summary>
        private class OutlineCollector : IGlyphRenderer
        {
            private const int CurveSteps = 8;
            public readonly List<Vector4> Edges = new List<Vector4>();
            private Vector2 start;
            private Vector2 current;

            public void BeginText(in FontRectangle bounds) { }
            public void EndText() { }
            public bool BeginGlyph(in FontRectangle bounds, in GlyphRendererParameters parameters) { return true; }
            public void EndGlyph() { }
            public void BeginFigure() { }
            public TextDecorations EnabledDecorations() { return TextDecorations.None; }
            public void SetDecoration(TextDecorations textDecorations, Vector2 start, Vector2 end, float thickness) { }

            public void MoveTo(Vector2 point)
            {
                start = point;
                current = point;
            }

            public void LineTo(Vector2 point)
            {
                Edges.Add(new Vector4(current.X, current.Y, point.X, point.Y));
                current = point;
            }

            public void QuadraticBezierTo(Vector2 secondControlPoint, Vector2 point)
            {
                Vector2 p0 = current;
                for (int i = 1; i <= CurveSteps; i++)
                {
                    float t = (float)i / CurveSteps;
                    float u = 1 - t;
                    LineTo(u * u * p0 + 2 * u * t * secondControlPoint + t * t * point);
                }
            }

            public void CubicBezierTo(Vector2 secondControlPoint, Vector2 thirdControlPoint, Vector2 point)
            {
                Vector2 p0 = current;
                for (int i = 1; i <= CurveSteps; i++)
                {
                    float t = (float)i / CurveSteps;
                    float u = 1 - t;
                    LineTo(u * u * u * p0 + 3 * u * u * t * secondControlPoint + 3 * u * t * t * thirdControlPoint + t * t * t * point);
                }
            }

            public void EndFigure()
            {
                if (current != start)
                {
                    LineTo(start);
                }
            }
        }
    }
}
