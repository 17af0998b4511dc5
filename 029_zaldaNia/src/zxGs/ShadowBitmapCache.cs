/*
 * Builds and caches semi-transparent, blurred, rounded-rectangle shadow bitmaps and lays them out
 * as Image tiles around a shape. Y34a hands out one S34r per rounded thickness, holding each only
 * through a weak reference and periodically dropping collected entries. Each S34r renders four
 * blurred rectangles once and cuts three of them into 32-pixel tiles. N349 then places those tiles
 * into the child list of an r34n as one stretched image, a three-piece strip or a nine-patch. The
 * r34n records which arrangement it holds, so repeated calls with the same arrangement only
 * reposition existing Images.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using zaldaNia.Geometry;

namespace zxGs
{
    /// <summary>
    /// Shared source of S34r instances keyed by rounded thickness; entries are weak, so an instance
    /// no longer used elsewhere can be collected and is re-rendered on the next request.
    /// </summary>
    class Y34a
    {
        private readonly IDictionary<int, WeakReference> cache = new Dictionary<int, WeakReference>();

        /// <summary>
        /// Number of requests between prune passes; starts at 32, doubles when a pass finds few
        /// dead entries and halves, not below 32, when most were dead.
        /// </summary>
        private int requestThreshold = 32;

        private int requestCount;

        /// <summary>
        /// Thickness is capped at 16 and otherwise rounded with Math.Round's default to-even rule,
        /// so 3.6 and 4.4 share key 4, 2.5 maps to 2 and 20 maps to 16.
        /// </summary>
        internal S34r K34f(double thickness)
        {
            int roundedThickness = (thickness > 16.0) ? 16 : ((int)Math.Round(thickness));
            // A missing key and a collected target both give null; either way a new instance is
            // rendered and replaces the entry.
            S34r shadow = cache.TryGetValue(roundedThickness, out WeakReference entry) ? entry.Target as S34r : null;
            if (shadow == null)
            {
                shadow = new S34r(roundedThickness);
                cache[roundedThickness] = new WeakReference(shadow);
            }
            // Every request counts toward the prune threshold, cache hits included.
            requestCount++;
            PruneCache();
            return shadow;
        }

        private void PruneCache()
        {
            // With the initial threshold the first pass runs on the 33rd request.
            if (requestCount <= requestThreshold)
            {
                return;
            }
            int deadCount = 0;
            // Dead entries are looked for only when more than 16 keys exist; otherwise deadCount
            // stays 0.
            if (cache.Count > 16)
            {
                // Dead entries are gathered first and removed afterwards, because removing from
                // the dictionary while enumerating it would invalidate the enumerator.
                List<KeyValuePair<int, WeakReference>> deadEntries = new List<KeyValuePair<int, WeakReference>>();
                foreach (KeyValuePair<int, WeakReference> entry in cache)
                {
                    if (!entry.Value.IsAlive)
                    {
                        deadEntries.Add(entry);
                    }
                }
                deadCount = deadEntries.Count;
                foreach (KeyValuePair<int, WeakReference> entry in deadEntries)
                {
                    cache.Remove(entry);
                }
            }
            // Ratios compare against the count left after removal. Example: 20 entries with 12
            // dead leave 8, and 12 > 4 halves the threshold. Without a scan deadCount is 0, below
            // 5% of any non-empty cache, so the threshold doubles, e.g. 32 to 64; an empty cache
            // leaves it unchanged.
            if ((double)deadCount < (double)cache.Count * 0.05)
            {
                requestThreshold = (int)Math.Min(requestThreshold * 2, 8.589934588000001E+08);
            }
            else if ((double)deadCount > (double)cache.Count * 0.5)
            {
                requestThreshold = Math.Max(requestThreshold / 2, 32);
            }
            // The counter restarts after every pass, so the next pass waits for a full new
            // threshold of requests.
            requestCount = 0;
        }

        /// <summary>
        /// Grows a rectangle to cover its shadow, which is shifted by K34O and o347 and spreads
        /// M34U for blur; each side takes whichever edge lies further out. Example: left 10 and
        /// right 50 give min(10, 10+3-4)=9 and max(50, 50+3+4)=57, so width 40 becomes 48.
        /// </summary>
        internal RectD p34L(RectD bounds)
        {
            int blur = S34r.M34U;
            double left = Math.Min(bounds.zxru, bounds.zxru + S34r.K34O - blur);
            double top = Math.Min(bounds.zxoW, bounds.zxoW + S34r.o347 - blur);
            double right = Math.Max(bounds.QxrF, bounds.QxrF + S34r.K34O + blur);
            double bottom = Math.Max(bounds.kxrY, bounds.kxrY + S34r.o347 + blur);
            return new RectD(left, top, right - left, bottom - top);
        }
    }

    /// <summary>
    /// One set of frozen shadow tiles for a single rounded thickness, rendered in the constructor.
    /// </summary>
    class S34r
    {
        /// <summary>
        /// Shadow offset in pixels: N349 adds K34O to x and o347 to y before placing tiles, and
        /// p34L widens bounds by the same amounts.
        /// </summary>
        internal static readonly int K34O = 3;

        internal static readonly int o347 = 3;

        /// <summary>
        /// Blur radius; M34U * 4 also gives the 16-pixel margin around the rendered rectangle.
        /// </summary>
        internal static readonly int M34U = 4;

        /// <summary>
        /// z34N to y341 are the nine 32x32 cells of a 96x96 render (b34J is the centre); e34p, w34X
        /// and H34D are top, middle and bottom bands of a narrow render; g34k, x34A and O34T are
        /// left, middle and right columns of a flat one; l34m is a whole small render.
        /// </summary>
        internal BitmapSource z34N;

        internal BitmapSource S34I;

        internal BitmapSource W34i;

        internal BitmapSource B346;

        internal BitmapSource f34v;

        internal BitmapSource N342;

        internal BitmapSource a34H;

        internal BitmapSource b34J;

        internal BitmapSource y341;

        internal BitmapSource g34k;

        internal BitmapSource x34A;

        internal BitmapSource O34T;

        internal BitmapSource e34p;

        internal BitmapSource w34X;

        internal BitmapSource H34D;

        internal BitmapSource l34m;

        /// <summary>
        /// Used as the corner radius of the rendered rectangle and, divided by 16, as the tile
        /// scale in N349.
        /// </summary>
        private int roundedThickness;

        internal int b()
        {
            return roundedThickness;
        }

        private void SetRoundedThickness(int value)
        {
            roundedThickness = value;
        }

        public S34r(int roundedThickness)
        {
            SetRoundedThickness(roundedThickness);
            CreateBitmaps();
        }

        /// <summary>
        /// Tells whether this instance serves a thickness, using the same cap-and-round rule as
        /// Y34a.K34f.
        /// </summary>
        public bool H34o(double thickness)
        {
            int rounded = (thickness > 16.0) ? 16 : ((int)Math.Round(thickness));
            return rounded == b();
        }

        private void CreateBitmaps()
        {
            // A 64x64 rectangle rendered into 96x96 leaves a 16-pixel margin all round, so the
            // 32-pixel grid gives four corners, four edges and a centre at the positions cropped
            // below.
            BitmapSource fullSource = CreateShadowBitmap(64, 64);
            z34N = u34Q(fullSource, 0, 0, 32, 32);
            S34I = u34Q(fullSource, 32, 0, 32, 32);
            W34i = u34Q(fullSource, 64, 0, 32, 32);
            B346 = u34Q(fullSource, 0, 32, 32, 32);
            f34v = u34Q(fullSource, 64, 32, 32, 32);
            N342 = u34Q(fullSource, 0, 64, 32, 32);
            a34H = u34Q(fullSource, 32, 64, 32, 32);
            b34J = u34Q(fullSource, 32, 32, 32, 32);
            y341 = u34Q(fullSource, 64, 64, 32, 32);
            // This render is 64 wide and 96 tall; full-width 64x32 bands give top, middle and
            // bottom pieces for shapes too narrow for corner tiles.
            BitmapSource narrowSource = CreateShadowBitmap(32, 64);
            e34p = u34Q(narrowSource, 0, 0, 64, 32);
            w34X = u34Q(narrowSource, 0, 32, 64, 32);
            H34D = u34Q(narrowSource, 0, 64, 64, 32);
            // This render is 96 wide and 64 tall; full-height 32x64 columns give left, middle and
            // right pieces for shapes too short for corner tiles.
            BitmapSource flatSource = CreateShadowBitmap(64, 32);
            g34k = u34Q(flatSource, 0, 0, 32, 64);
            x34A = u34Q(flatSource, 32, 0, 32, 64);
            O34T = u34Q(flatSource, 64, 0, 32, 64);
            // Kept whole: 64x64 with the 32x32 rectangle centred, for shapes smaller than a tile
            // both ways.
            l34m = CreateShadowBitmap(32, 32);
        }

        private BitmapSource CreateShadowBitmap(int width, int height)
        {
            // The bitmap is 32 pixels larger than the rectangle each way, at 96 DPI so pixels and
            // layout units match.
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap(32 + width, 32 + height, 96.0, 96.0, PixelFormats.Default);
            Rectangle rectangle = new Rectangle
            {
                Fill = new SolidColorBrush(Color.FromArgb(92, 0, 0, 0)),
                Width = width,
                Height = height,
                Effect = new System.Windows.Media.Effects.BlurEffect
                {
                    Radius = M34U
                },
                RadiusX = b(),
                RadiusY = b()
            };
            // Lays out the detached rectangle so Render draws it offset by 16, leaving room for
            // the blur on every side.
            rectangle.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
            rectangle.Arrange(new System.Windows.Rect(M34U * 4, M34U * 4, width, height));
            renderTargetBitmap.Render(rectangle);
            // Freezing makes the bitmap immutable so it and its crops can be shared.
            renderTargetBitmap.Freeze();
            return renderTargetBitmap;
        }

        /// <summary>
        /// Chooses one of four arrangements by size and places tiles for a shape at (cx, cy).
        /// Existing children are reused when the arrangement read from parameters.a() matches the
        /// one needed; otherwise the list is cleared and refilled, and the arrangement used is
        /// recorded at the end.
        /// </summary>
        public void N349(r34n parameters, double cx, double cy, double width, double height)
        {
            S34r shadow = this;
            M34h type = parameters.a();
            int tileSize = 32;
            int halfTile = 16;
            // Tiles are drawn for thickness 16; a larger rounded thickness scales them, e.g. 24
            // gives scale 1.5, 48-pixel tiles and a 24-pixel half tile. At 16 or less the 32/16
            // sizes stay.
            double scale = (double)b() / (double)16;
            bool scaled = scale > 1.0;
            int scaledTileSize = (int)(tileSize * scale);
            int scaledHalfTile = (int)(halfTile * scale);
            // Every placement starts half a tile before the shape edge because each tile image
            // carries the 16-pixel blur margin.
            double top = cy + S34r.o347;
            double left = cx + S34r.K34O;
            if ((!scaled && width < tileSize) || (scaled && width < scaledTileSize))
            {
                double scaleX;
                double scaleY;
                // Smaller than a tile both ways: l34m is stretched, always with the unscaled
                // 32-pixel tile. Example: width 20 gives scaleX 0.625, so the image starts 10
                // before left and is 40 wide, putting its 20-wide centre exactly over the shape.
                if ((!scaled && height < tileSize) || (scaled && height < scaledTileSize))
                {
                    scaleX = width / tileSize;
                    scaleY = height / tileSize;
                    if (type != M34h.None || parameters.pxT3.Count != 1)
                    {
                        parameters.pxT3.Clear();
                        parameters.Add(g34C(shadow.l34m, Stretch.Fill));
                    }
                    M34q((Image)parameters.pxT3[0], new RectD(left - (double)halfTile * scaleX, top - (double)halfTile * scaleY, (double)(tileSize * 2) * scaleX, (double)(tileSize * 2) * scaleY));
                    parameters.a(M34h.None);
                    return;
                }
                if (scaled)
                {
                    tileSize = scaledTileSize;
                    halfTile = scaledHalfTile;
                }
                scaleX = width / (double)tileSize;
                // Narrow but tall: reuse needs layout Left with three children; otherwise the top,
                // middle and bottom bands are rebuilt.
                if (type != M34h.Left || parameters.pxT3.Count != 3)
                {
                    parameters.pxT3.Clear();
                    parameters.Add(g34C(shadow.e34p, Stretch.Fill));
                    parameters.Add(g34C(shadow.w34X, Stretch.Fill));
                    parameters.Add(g34C(shadow.H34D, Stretch.Fill));
                }
                // Pieces span [top-half, top+half], then height-tileSize from top+half, then from
                // top+height-half, meeting without gaps; each is widened by scaleX so its centre
                // part covers the shape width.
                M34q((Image)parameters.pxT3[0], new RectD(left - (double)halfTile * scaleX, top - (double)halfTile, (double)(tileSize * 2) * scaleX, tileSize));
                M34q((Image)parameters.pxT3[1], new RectD(left - (double)halfTile * scaleX, top + (double)halfTile, (double)(tileSize * 2) * scaleX, height - tileSize));
                M34q((Image)parameters.pxT3[2], new RectD(left - (double)halfTile * scaleX, top + height - (double)halfTile, (double)(tileSize * 2) * scaleX, tileSize));
                parameters.a(M34h.Left);
            }
            else if ((!scaled && height < tileSize) || (scaled && height < scaledTileSize))
            {
                if (scaled)
                {
                    tileSize = scaledTileSize;
                    halfTile = scaledHalfTile;
                }
                // Wide but short: mirrors the narrow case, using left, middle and right columns
                // stretched vertically by scaleY, recorded as layout Top.
                double scaleY = height / (double)tileSize;
                if (type != M34h.Top || parameters.pxT3.Count != 3)
                {
                    parameters.pxT3.Clear();
                    parameters.Add(g34C(shadow.g34k, Stretch.Fill));
                    parameters.Add(g34C(shadow.x34A, Stretch.Fill));
                    parameters.Add(g34C(shadow.O34T, Stretch.Fill));
                }
                M34q((Image)parameters.pxT3[0], new RectD(left - (double)halfTile, top - (double)halfTile * scaleY, tileSize, (double)(tileSize * 2) * scaleY));
                M34q((Image)parameters.pxT3[1], new RectD(left + (double)halfTile, top - (double)halfTile * scaleY, width - tileSize, (double)(tileSize * 2) * scaleY));
                M34q((Image)parameters.pxT3[2], new RectD(left + width - (double)halfTile, top - (double)halfTile * scaleY, tileSize, (double)(tileSize * 2) * scaleY));
                parameters.a(M34h.Top);
            }
            else
            {
                if (scaled)
                {
                    tileSize = scaledTileSize;
                    halfTile = scaledHalfTile;
                }
                // Edge tiles exist only when the shape is larger than one tile in that direction;
                // at exactly tileSize the four corners meet.
                bool hasHorizontalEdges = width - (double)tileSize > 0.0;
                bool hasVerticalEdges = height - (double)tileSize > 0.0;
                // Rebuilds when the list is empty or the stored layout differs from the current
                // edge set: TopLeft means corners only, Height adds top and bottom edges, TopRight
                // adds left and right edges, Width all nine tiles.
                if (parameters.pxT3.Count == 0 || (!(type == M34h.TopLeft) | hasHorizontalEdges | hasVerticalEdges)
                    && (!(type == M34h.TopRight) | hasHorizontalEdges || !hasVerticalEdges)
                    && ((type != M34h.Height || !hasHorizontalEdges) | hasVerticalEdges && (type != M34h.Width || !hasHorizontalEdges || !hasVerticalEdges)))
                {
                    parameters.pxT3.Clear();
                    // Corners keep natural size unless scaled; edges and centre always stretch.
                    // The add order must match the placement order below, which walks the list by
                    // index.
                    parameters.Add(g34C(shadow.z34N, scaled ? Stretch.Fill : Stretch.None));
                    parameters.Add(g34C(shadow.W34i, scaled ? Stretch.Fill : Stretch.None));
                    parameters.Add(g34C(shadow.N342, scaled ? Stretch.Fill : Stretch.None));
                    parameters.Add(g34C(shadow.y341, scaled ? Stretch.Fill : Stretch.None));
                    if (hasHorizontalEdges)
                    {
                        parameters.Add(g34C(shadow.S34I, Stretch.Fill));
                        parameters.Add(g34C(shadow.a34H, Stretch.Fill));
                    }
                    if (hasVerticalEdges)
                    {
                        parameters.Add(g34C(shadow.B346, Stretch.Fill));
                        parameters.Add(g34C(shadow.f34v, Stretch.Fill));
                    }
                    if (hasHorizontalEdges && hasVerticalEdges)
                    {
                        parameters.Add(g34C(shadow.b34J, Stretch.Fill));
                    }
                }
                int index = 0;
                // Example: width 100 with 32-pixel tiles puts corners at left-16..left+16 and
                // left+84..left+116, and the top edge fills the 68 pixels between.
                M34q((Image)parameters.pxT3[index++], new RectD(left - (double)halfTile, top - (double)halfTile, tileSize, tileSize));
                M34q((Image)parameters.pxT3[index++], new RectD(left + width - (double)halfTile, top - (double)halfTile, tileSize, tileSize));
                M34q((Image)parameters.pxT3[index++], new RectD(left - (double)halfTile, top + height - (double)halfTile, tileSize, tileSize));
                M34q((Image)parameters.pxT3[index++], new RectD(left + width - (double)halfTile, top + height - (double)halfTile, tileSize, tileSize));
                if (hasHorizontalEdges)
                {
                    M34q((Image)parameters.pxT3[index++], new RectD(left + (double)halfTile, top - (double)halfTile, width - tileSize, tileSize));
                    M34q((Image)parameters.pxT3[index++], new RectD(left + (double)halfTile, top + height - (double)halfTile, width - tileSize, tileSize));
                }
                if (hasVerticalEdges)
                {
                    M34q((Image)parameters.pxT3[index++], new RectD(left - (double)halfTile, top + (double)halfTile, tileSize, height - tileSize));
                    M34q((Image)parameters.pxT3[index++], new RectD(left + width - (double)halfTile, top + (double)halfTile, tileSize, height - tileSize));
                }
                if (hasHorizontalEdges && hasVerticalEdges)
                {
                    M34q((Image)parameters.pxT3[index], new RectD(left + (double)halfTile, top + (double)halfTile, width - tileSize, height - tileSize));
                }
                parameters.a(hasHorizontalEdges && hasVerticalEdges ? M34h.Width : (hasHorizontalEdges ? M34h.Height : (hasVerticalEdges ? M34h.TopRight : M34h.TopLeft)));
            }
        }

        internal static BitmapSource u34Q(BitmapSource input, int left, int top, int width, int height)
        {
            // If the requested size exceeds the source in either dimension, the source itself is
            // returned.
            if (width > input.PixelWidth || height > input.PixelHeight)
            {
                return input;
            }
            CroppedBitmap croppedBitmap = new CroppedBitmap(input, new Int32Rect(left, top, width, height));
            croppedBitmap.Freeze();
            return croppedBitmap;
        }

        /// <summary>
        /// IsHitTestVisible false keeps the shadow from taking mouse input meant for what lies
        /// beneath.
        /// </summary>
        internal static Image g34C(BitmapSource source, Stretch stretch)
        {
            return new Image
            {
                Source = source,
                Stretch = stretch,
                IsHitTestVisible = false
            };
        }

        internal static void M34q(Image element, RectD bounds)
        {
            dxTS.NxTe(element, (System.Windows.Rect)bounds);
        }
    }

    /// <summary>
    /// N349 reads and writes layout here to decide whether the existing Images can be reused.
    /// </summary>
    class r34n : lxAF
    {
        private M34h layout;

        public M34h a()
        {
            return layout;
        }

        public void a(M34h value)
        {
            layout = value;
        }
    }
}
