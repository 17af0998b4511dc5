/*
 * Merges the layer list d into e at a vertical offset chosen by a stored policy code. The code
 * defaults to 18, and nY3a accepts only eight codes, throwing for anything else. wY3D maps the
 * code to an offset and an append flag, and MergeLayers creates missing target layers as needed
 * before copying each source layer's nodes.
 */
using System;
namespace qAP9
{
    public class nlnd : qlng
    {
        private sbyte policy;
        public nlnd() : this((qlag)18) { }
        public nlnd(qlag b)
        {
            nY3a(b);
        }
        public virtual qlag vY3s()
        {
            return (qlag)policy;
        }
        public virtual void nY3a(qlag b)
        {
            sbyte value = (sbyte)b;
            switch (value)
            {
                case 0:
                case 1:
                case 18:
                case 19:
                case 34:
                case 35:
                case 66:
                case 67:
                    policy = value;
                    break;
                default:
                    throw new ArgumentException("Invalid merging policy: " + value.ToString());
            }
        }
        public virtual void wY3D(LqyC b, pVhg c, TVhJ d, TVhJ e)
        {
            switch ((sbyte)vY3s())
            {
                case 1:
                    // Offset -d.Size() inserts one new layer at the front for each source layer,
                    // so the source lands above all existing layers.
                    MergeLayers(d, e, -d.Size(), true);
                    break;
                case 18:
                    MergeLayers(d, e, 0, true);
                    break;
                case 19:
                    MergeLayers(d, e, 0, false);
                    break;
                case 34:
                    // Aligns bottoms: e 5, d 3 gives offset 2; if d is larger the offset goes
                    // negative and new front layers are created.
                    MergeLayers(d, e, e.Size() - d.Size(), true);
                    break;
                case 35:
                    MergeLayers(d, e, e.Size() - d.Size(), false);
                    break;
                case 66:
                    // Centres with integer division: e 5, d 2 gives 1.
                    MergeLayers(d, e, (e.Size() - d.Size()) / 2, true);
                    break;
                case 67:
                    MergeLayers(d, e, (e.Size() - d.Size()) / 2, false);
                    break;
                default:
                    // Reached only for code 0, since nY3a rejects others; the source goes after
                    // all target layers.
                    MergeLayers(d, e, e.Size(), true);
                    break;
            }
        }
        private void MergeLayers(TVhJ source, TVhJ target, int offset, bool append)
        {
            int sourceIndex = 0;
            // Each negative step inserts a layer at the current front position, copying the Wjg7
            // of the matching source layer.
            while (offset < 0)
            {
                target.HjgS(source.Hjgy(sourceIndex).Wjg7, sourceIndex);
                sourceIndex++;
                offset++;
            }
            for (int i = 0; i < source.Size(); i++)
            {
                UVhs sourceLayer = source.Hjgy(i);
                int targetIndex = i + offset;
                // Grows the target at its end until targetIndex exists, e.g. offset e.Size()
                // appends one layer per source layer.
                while (target.Size() <= targetIndex)
                {
                    target.HjgS(sourceLayer.Wjg7, target.Size());
                }
                UVhs targetLayer = target.Hjgy(targetIndex);
                if (append)
                {
                    for (HhGx cell = sourceLayer.fj5h.kqOD; cell != null; cell = cell.ShGg())
                    {
                        rAp6 node = (rAp6)cell.AhGX;
                        targetLayer.Add(node);
                    }
                }
                else
                {
                    qqOh targetNodes = targetLayer.fj5h;
                    // Odd policy codes walk the source from the TqOI end via dhG5, the opposite
                    // direction to the append branch.
                    for (HhGx cell = sourceLayer.fj5h.TqOI; cell != null; cell = cell.dhG5())
                    {
                        rAp6 node = (rAp6)cell.AhGX;
                        targetLayer.Add(node);
                        HhGx added = targetNodes.TqOI;
                        targetNodes.WqOM(added);
                        targetNodes.FqOj(added);
                    }
                }
            }
        }
    }
}
