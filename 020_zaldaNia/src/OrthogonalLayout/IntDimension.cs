/*
 * Holds a mutable integer width and height with value equality: Equals and GetHashCode use only
 * the two fields, and GetSize and Clone return new separate instances, not this one.
 */
using System;
using zaldaNia.Algorithms.Geom;

namespace OrthogonalLayout
{
    class IntDimension : ICloneable
    {
        private int height;
        private int width;

        public IntDimension() : this(0, 0)
        {
        }

        /// <summary>
        /// Copies through the other instance's virtual getters, so a subclass that overrides them
        /// decides the copied values; a null argument throws NullReferenceException.
        /// </summary>
        public IntDimension(IntDimension other) : this(other.GetWidth(), other.GetHeight())
        {
        }

        public IntDimension(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public virtual int GetHeight()
        {
            return height;
        }

        public virtual int GetWidth()
        {
            return width;
        }

        public virtual IntDimension GetSize()
        {
            return new IntDimension(width, height);
        }

        public virtual void SetSize(IntDimension size)
        {
            width = size.GetWidth();
            height = size.GetHeight();
        }

        public virtual void SetSize(int newWidth, int newHeight)
        {
            width = newWidth;
            height = newHeight;
        }

        /// <summary>
        /// Each double is passed through gqw7.a before it is stored, and no other conversion
        /// happens here.
        /// </summary>
        public virtual void SetSize(double newWidth, double newHeight)
        {
            width = gqw7.a(newWidth);
            height = gqw7.a(newHeight);
        }

        public override int GetHashCode()
        {
            // Mixes the fields as 37·(37·23 + width) + height: for width 2 and height 3 that is
            // 37·853 + 3 = 31564, while the swapped pair (3, 2) gives 31600.
            var num = 23;
            num = 37 * num + width;
            return 37 * num + height;
        }

        public override bool Equals(object obj)
        {
            if (obj != this)
            {
                if (obj is IntDimension other)
                {
                    return other.GetWidth() == width && other.GetHeight() == height;
                }
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            return GetType().FullName + "[width=" + width + ",height=" + height + "]";
        }

        public virtual object Clone()
        {
            return new IntDimension(GetWidth(), GetHeight());
        }
    }
}
