/*
 * Builds one point on an ellipse around center for each element of xVoH. Depending on the KVKZ
 * setting, the points are either spread evenly from the angle of the CqsZ node, or placed where
 * each node's direction from center meets the ellipse.
 */
using System;

using zaldaNia.Algorithms;

namespace qAP9
{
    internal class wVo8 : kV5z.oVoI
    {
        internal wVo8(kVKC.HVK8 data, kV5z.jVoV settings)
          : base(data, settings)
        {
        }

        protected override lqaY YjWd(fhpl center, double radiusX, double radiusY, sbyte unused)
        {
            lqaY points = new lqaY();
            if (((kVKC.KVKZ)(object)this.oVof).a())
            {
                // Example: with 4 nodes and the first node at angle pi/2, the points fall at pi/2,
                // pi, 3pi/2 and 2pi.
                double angleStep = 6.283185307179586 / (double)this.xVoH.Count;
                DldW.glxw bounds = this.b(this.xVoH.CqsZ());
                double dx = bounds.flgH - center.rhp3;
                double startAngle = System.Math.Atan2(bounds.SlgA - center.LhpO, dx);
                // Adds 2pi to negative Atan2 results, so the start angle lies in [0, 2pi).
                if (startAngle < 0.0)
                    startAngle += 6.283185307179586;
                for (int index = 0; index < this.xVoH.Count; ++index)
                {
                    double x = radiusX * System.Math.Cos((double)index * angleStep + startAngle);
                    double y = radiusY * System.Math.Sin((double)index * angleStep + startAngle);
                    points.a((object)new fhpl(center.rhp3 + x, center.LhpO + y));
                }
            }
            else
            {
                gqJh nodes = this.xVoH.iqsw();
                while (nodes.vj5N())
                {
                    rAp6 node = nodes.qjnJ;
                    DldW.glxw bounds = this.b(node);
                    nhpx offset = new nhpx(new fhpl(bounds.flgH, bounds.SlgA), center);
                    double d = System.Math.Atan2(offset.Y, offset.X);
                    double cos = System.Math.Cos(d);
                    double sin = System.Math.Sin(d);
                    // Polar radius of the ellipse along angle d. Example: radiusX 4, radiusY 2 and
                    // d = 0 give 8 / sqrt(4) = 4, which lands on the end of the first axis.
                    double radius = radiusX * radiusY / System.Math.Sqrt(radiusY * radiusY * cos * cos + radiusX * radiusX * sin * sin);
                    fhpl point = new fhpl(center.rhp3 + radius * cos, center.LhpO + radius * sin);
                    points.a((object)point);
                    nodes.fj57();
                }
            }
            return points;
        }

        /// <summary>
        /// True only when xVoH holds more than two elements.
        /// </summary>
        internal override bool XjWc() => this.xVoH.Count > 2;
    }
}
