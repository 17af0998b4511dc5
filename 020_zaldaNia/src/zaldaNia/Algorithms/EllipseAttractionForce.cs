/*
 * Pulls nodes back toward the center of an ellipse when they come near its rim or go past it.
 * GetForce divides the vertical offset by radiusY/radiusX, which turns the ellipse into a circle
 * of radius RadiusX. It measures the distance in that circle and writes a force toward the center
 * into the caller's vector only in the falloff ring and beyond. The Y part of the force is then
 * scaled back by the same ratio.
 */
namespace zaldaNia.Algorithms
{
    using System;

    internal class EllipseAttractionForce : IForce
    {
        private double falloff;
        private double radiusX;
        private double radiusY;
        private IVector3D center;

        public EllipseAttractionForce()
        {
            // The parameterless constructor leaves the radii and falloff at zero, so GetForce
            // returns the result untouched until they are set.
            this.center = new MutableVector3D();
        }

        public EllipseAttractionForce(IVector3D center, double falloff, double radiusX, double radiusY)
        {
            this.center = new MutableVector3D();
            this.falloff = falloff;
            this.radiusX = radiusX;
            this.radiusY = radiusY;
            this.center = center;
        }

        public virtual double Falloff
        {
            get
            {
                return this.falloff;
            }
            set
            {
                this.falloff = value;
            }
        }

        public virtual double RadiusX
        {
            get
            {
                return this.radiusX;
            }
            set
            {
                this.radiusX = value;
            }
        }

        public virtual double RadiusY
        {
            get
            {
                return this.radiusY;
            }
            set
            {
                this.radiusY = value;
            }
        }

        public virtual IVector3D Center
        {
            get
            {
                return this.center;
            }
            set
            {
                this.center = value;
            }
        }

        public virtual IVector3D GetForce(INodeInfo node, OrganicLayouter layouter, IMutableVector3D result)
        {
            IVector3D position = node.Position;
            double ratio = this.radiusY / this.radiusX;
            double dx = this.center.X - position.X;
            double dy = this.center.Y - position.Y;
            // Dividing by radiusY/radiusX maps the ellipse onto a circle of radius radiusX: with
            // radii 100 and 50, a vertical offset of 45 becomes 90.
            dy /= ratio;
            double distance = Math.Sqrt(dx * dx + dy * dy);
            double innerRadius = this.radiusX - this.falloff;
            // There is no force inside innerRadius, or when falloff or innerRadius is not
            // positive; result is returned unchanged, not reset, so it keeps whatever the caller
            // put into it.
            if (this.falloff <= 0.0 || innerRadius <= 0.0 || distance < innerRadius)
            {
                return result;
            }
            // Strength grows linearly from 0 at innerRadius to 1 at radiusX and keeps growing
            // beyond: with falloff 20 and the 90 above, (90 - 80) / 20 = 0.5, so forceY is 0.5
            // before the ratio and 0.25 after it.
            double strength = (distance - innerRadius) / this.falloff;
            double forceX = dx / distance * strength;
            double forceY = dy / distance * strength;
            forceY *= ratio;
            result.X = forceX;
            result.Y = forceY;
            result.Z = 0.0;
            return result;
        }
    }
}
