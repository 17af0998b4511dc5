using System;

namespace zxGs
{
    /// <summary>
    /// Simple wrapper for <see cref="jVVj"/> that replaces its normal linear time progression with a "slow in, slow out" progression.
    /// </summary>
    /// <remarks>
    /// The quadratic progression used in this implementation is based on the article
    /// <a href="www.sitepoint.com/bezier-curves/">www.sitepoint.com/bezier-curves/</a>
    /// </remarks>
    internal class SlowInSlowOutAnimationUnit : jVVj
    {
        private readonly jVVj animationUnit;
        private readonly SlowInSlowOutAnimationUnit.ProgressionAlgorithm progregressionAlgorithm;

        /// <summary>
        /// Initializes a new instance of the <see cref="SlowInSlowOutAnimationUnit"/> class.
        /// </summary>
        /// <param name="animationUnit">The animation unit to wrap.</param>
        /// <param name="t1">The value of the first ease-in point.</param>
        /// <param name="t2">The value of the second ease-in point.</param>
        public SlowInSlowOutAnimationUnit([Fxfb] jVVj animationUnit, double t1 = 0.5, double t2 = 0.5)
        {
            // The wrapped unit owns the real work; this class forwards every call and only changes
            // the progress curve.
            this.animationUnit = animationUnit;
            this.progregressionAlgorithm = new SlowInSlowOutAnimationUnit.ProgressionAlgorithm(t1, t2);
        }

        /// <inheritdoc />
        public virtual void Initialize()
        {
            this.animationUnit.Initialize();
        }

        /// <inheritdoc />
        public virtual void Animate(double x)
        {
            // Only the progress value is reshaped; the wrapped unit still sees a value in [0, 1].
            this.animationUnit.Animate(this.progregressionAlgorithm.Transform(x));
        }

        /// <inheritdoc />
        public virtual void CleanUp()
        {
            this.animationUnit.CleanUp();
        }

        /// <inheritdoc />
        public TimeSpan PreferredDuration => this.animationUnit.PreferredDuration;

        /// <summary>
        /// Internal helper class.
        /// </summary>
        private sealed class ProgressionAlgorithm
        {
            /// <summary>
            /// Holds the constant slope of the linear middle part, derived from both ease points.
            /// </summary>
            private readonly double t;
            private readonly double negativeProgress;
            private readonly double positiveProgress;

            /// <summary>
            /// Initializes a new instance of the <see cref="ProgressionAlgorithm"/> class.
            /// </summary>
            /// <param name="t1">The value of the first ease-in point.</param>
            /// <param name="t2">The value of the second ease-in point.</param>
            public ProgressionAlgorithm(double t1, double t2)
            {
                // The scale makes the curve end at 1: with t1 = t2 = 0.5 this gives t = 2, so
                // Transform(0.25) = 2/(2*0.5)*0.0625 = 0.125 and Transform(0.5) = 0.5.
                this.t = 2.0/(1.0 - t1 + t2);
                // t1 ends the accelerating quadratic part and t2 starts the decelerating one;
                // between them progress is linear with slope t.
                this.negativeProgress = t1;
                this.positiveProgress = t2;
            }

            /// <summary>
            /// Transforms the value to a slow in-slow out animation.
            /// </summary>
            /// <param name="v">The animation value to transform.</param>
            /// <returns>The given value transformed to a slow in-slow out progression.</returns>
            public double Transform(double v) => v <= 0.0 ? 0.0 : (v >= 1.0 ? 1.0 : (v < this.negativeProgress ? this.t/(2*this.negativeProgress)*v*v : (v > this.positiveProgress ? 1.0 - ((1.0 - v)*(1.0 - v)*this.t/(2.0 - 2*this.positiveProgress)) : this.t*(v - this.negativeProgress/2.0))));
        }
    }
}
