/*
 * Adds intermediate points to qqOh between two ul7c values. Each point blends straight
 * interpolation of Ol7d and ul7x with a quarter-circle curve. The weight of the straight part
 * comes from ratio when automatic is off, or from the radius and angle changes when it is on.
 */
using System;

namespace qAP9{
    internal class dAzX : eAQK {
        internal virtual bool a(){
            return automatic;
        }
        internal virtual void a(bool value){
            automatic = value;
        }
        internal virtual double b(){
            return ratio;
        }
        internal virtual void a(double value){
            ratio = value;
        }
        /// <summary>
        /// Defaults are automatic weighting with ratio 0.5; the ratio constructor switches
        /// automatic off.
        /// </summary>
        private bool automatic = true;
        private double ratio = 0.5;
        internal dAzX(){
        }
        internal dAzX(double ratio){
            automatic = false;
            this.ratio = ratio;
        }
        /// <summary>
        /// Nothing is added when the angle change is under 0.0001. The point count is the
        /// approximate path length over d(), and at least 1: start Ol7d 10, end 14 and an angle
        /// change of 0.5 give 4 + 12 × 0.5 = 10, so a d() of 2 gives 5 points.
        /// </summary>
        protected override void gjxo(qqOh points, qVn3.ul7c start, qVn3.ul7c end, bool swapFirst, bool swapSecond){
            bool equal = start.a(end);
            double radiusDelta = end.Ol7d - start.Ol7d;
            double angleDelta = qVn3.ul7c.a(start.ul7x, end.ul7x, equal);
            if (Math.Abs(angleDelta) < 0.0001){
                return;
            }
            double length = Math.Abs(radiusDelta) + (start.Ol7d + radiusDelta / 2.0) * Math.Abs(angleDelta);
            int count = Math.Max(1, gqw7.a(Math.Floor(length / d())));
            double progress = 0.0;
            double step;
            int firstCount, secondCount;
            double weight;
            // Equal flags split the points between both ends, each covering half the change. With
            // 5 points the step is 1/3: two points come from the start at progress 1/3 and 2/3,
            // and three from the end at 1, 2/3 and 1/3, the one at 1 landing on the midpoint.
            if (swapFirst == swapSecond){
                step = 2.0 / (count + 1);
                firstCount = count / 2;
                secondCount = count - firstCount;
                radiusDelta /= 2.0;
                angleDelta /= 2.0;
                if (!automatic){
                    weight = 1.0 - ratio;
                } else if (radiusDelta == 0.0){
                    weight = 1.0 - Math.Min(1.5 * Math.Abs(angleDelta) / Math.PI, 1.0);
                } else if (angleDelta != 0.0){
                    double arc = (start.Ol7d + radiusDelta / 2.0) * angleDelta;
                    weight = Math.Min(1.0, Math.Abs(radiusDelta / arc * 0.125 * Math.PI / angleDelta));
                } else {
                    weight = 1.0;
                }
            } else {
                // Unequal flags place all points from one end: from the end, starting at progress
                // 1, when swapFirst is set, otherwise from the start.
                step = 1.0 / (count + 1);
                firstCount = swapFirst ? 0 : count;
                secondCount = swapFirst ? count : 0;
                progress = swapFirst ? 1 : 0;
                if (!automatic){
                    weight = 1.0 - ratio;
                } else {
                    weight = 0.5 - Math.Min(2.0 * Math.Abs(angleDelta) / Math.PI, 0.5);
                }
            }
            for (int v = 0; v < firstCount; v++){
                progress += step;
                double angle = progress * Math.PI / 2.0;
                double x = 1.0 - (weight * (1.0 - progress) + (1.0 - weight) * Math.Cos(angle));
                double y = weight * progress + (1.0 - weight) * Math.Sin(angle);
                double radiusFactor = swapFirst ? x : y;
                double angleFactor = swapFirst ? y : x;
                double radius = start.Ol7d + radiusFactor * radiusDelta;
                double theta = start.ul7x + angleFactor * angleDelta;
                points.Add(qVn3.ul7c.b(radius, theta));
            }
            // Mirrors the progress so that the second loop, measured from the end point, counts
            // down from where the first loop stopped.
            progress = 2.0 - progress;
            for (int v = 0; v < secondCount; v++){
                progress -= step;
                double angle = progress * Math.PI / 2.0;
                double x = 1.0 - (weight * (1.0 - progress) + (1.0 - weight) * Math.Cos(angle));
                double y = weight * progress + (1.0 - weight) * Math.Sin(angle);
                double radiusFactor = swapSecond ? x : y;
                double angleFactor = swapSecond ? y : x;
                double radius = end.Ol7d - radiusFactor * radiusDelta;
                double theta = end.ul7x - angleFactor * angleDelta;
                points.Add(qVn3.ul7c.b(radius, theta));
            }
        }
    }
}
