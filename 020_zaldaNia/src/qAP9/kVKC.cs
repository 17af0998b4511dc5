/*
 * Describes an aspect-ratio setting by a kind number and, in HVK8, by a normalised ratio with an
 * orientation code. The factories reject negative ratios and build either KVKZ (kind 1, which also
 * carries a width preference) or aVKw (kind 2). HVK8 stores ratios below 1 as their reciprocal
 * with orientation 2, so c() is at least 1 for any positive ratio.
 */
using System;

namespace qAP9
{
    internal abstract class kVKC
    {
        /// <summary>
        /// The constructor always overwrites this default of 1.
        /// </summary>
        private int kind = 1;

        internal kVKC(int type)
        {
            this.kind = type;
        }

        internal virtual int d()
        {
            return this.kind;
        }

        [NotNull]
        internal static kVKC a(bool preferredWidth, double fixedAspectRatio)
        {
            if (fixedAspectRatio < 0.0)
                throw new ArgumentException("Aspect ratio must be non-negative");
            KVKZ kvkz = new KVKZ(1, fixedAspectRatio);
            kvkz.a(preferredWidth);
            return kvkz;
        }

        [NotNull]
        internal static kVKC a(double fixedAspectRatio)
        {
            if (fixedAspectRatio < 0.0)
                throw new ArgumentException("Aspect ratio must be non-negative");
            return new aVKw(2, fixedAspectRatio);
        }

        internal class HVK8 : kVKC
        {
            private readonly double ratio;
            private int orientation;

            internal HVK8(int type, double fixedAspectRatio)
                : base(type)
            {
                // Example: 0.5 gives orientation 2 and ratio 2, 4 gives orientation 1 and ratio 4,
                // and 0 gives orientation 0 and ratio 0. NaN passes the factories' negative check
                // and is classified as 0.
                this.orientation = this.Classify(fixedAspectRatio);
                if (this.orientation == 2)
                    fixedAspectRatio = 1.0 / fixedAspectRatio;
                this.ratio = fixedAspectRatio;
            }

            private int Classify(double aspectRatio)
            {
                if (aspectRatio >= 1.0)
                    return 1;
                return aspectRatio > 0.0 ? 2 : 0;
            }

            internal virtual int b()
            {
                return this.orientation;
            }

            internal virtual double c()
            {
                return this.ratio;
            }
        }

        internal class aVKw : HVK8
        {
            internal aVKw(int type, double fixedAspectRatio)
                : base(type, fixedAspectRatio)
            {
            }

            /// <summary>
            /// eVKx.YjWd reads this value to choose size-aware placement.
            /// </summary>
            internal virtual bool a()
            {
                return true;
            }
        }

        internal class KVKZ : HVK8
        {
            /// <summary>
            /// This defaults to true, and the two-argument factory sets it from preferredWidth.
            /// </summary>
            private bool preferWidth = true;

            internal KVKZ(int type, double fixedAspectRatio)
                : base(type, fixedAspectRatio)
            {
            }

            internal virtual void a(bool value)
            {
                this.preferWidth = value;
            }

            internal virtual bool a()
            {
                return this.preferWidth;
            }
        }
    }
}
