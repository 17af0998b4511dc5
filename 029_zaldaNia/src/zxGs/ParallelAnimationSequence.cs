/*
 * Runs its units one after another on a single shared progress value: each unit owns a slice of
 * 0..1 whose width is its share of the summed PreferredDuration. Animate finishes every unit x has
 * passed with Initialize if needed, Animate(1.0) and CleanUp, then feeds the active unit its local
 * progress. Initialize must be called before Animate, since it resets the current index and the
 * initialized flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace zxGs
{
   /// <summary>
   /// Implements <see cref="jVVj"/>
   /// </summary>
    internal class ParallelAnimationSequence : jVVj
    {
        private readonly jVVj[] animationUnits;
        /// <summary>
        /// Start of each unit's slice, as the running sum of the shares before it.
        /// </summary>
        private readonly double[] animationProgress;
        private readonly double[] animationDurations;

	  /// <summary>
	  /// Initializes a new instance of the <see cref="ParallelAnimationSequence"/> class.
	  /// </summary>
	  /// <param name="units">The units to animate.</param>
        public ParallelAnimationSequence(IEnumerable<jVVj> units)
        {
            this.currentIndex = -1;
            this.animationUnits = units.ToArray();
            this.animationProgress = new double[this.animationUnits.Length];
            this.animationDurations = new double[this.animationUnits.Length];

            for (var i = 0; i < this.animationUnits.Length; i++)
            {
                var u = this.animationUnits[i];

                // E.g. units of 100 ms and 300 ms get shares 0.25 and 0.75 and start at 0 and
                // 0.25.
                this.animationDurations[i] = u.PreferredDuration.TotalMilliseconds/this.PreferredDuration.TotalMilliseconds;
                this.animationProgress[i] = i > 0 ? this.animationProgress[i - 1] + this.animationDurations[i - 1] : 0;
            }
        }

        /// <summary>
        /// −1 until Initialize; afterwards the active unit's index, or the unit count once all are
        /// done.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// Whether the unit at currentIndex has already had Initialize called.
        /// </summary>
        private bool initialized;

        /// <inheritdoc />
        public void Initialize()
        {
            this.currentIndex = 0;
            this.initialized = false;
        }

        /// <inheritdoc />
        public void Animate(double x)
        {
            var i = this.currentIndex;

            // skip animations that are already over or have no duration
            while (i < this.animationUnits.Length && (x > this.animationProgress[i] + this.animationDurations[i] || this.animationDurations[i] == 0))
            {
                i++;
            }

            // At exactly 1 the last slice's end is not exceeded, so all remaining units are
            // finished explicitly here.
            if (x == 1)
            {
                i = this.animationUnits.Length;
            }

            // the final tick of a skipped animation unit is always interpreted as x=1.0
            for (var j = this.currentIndex; j < i; j++)
            {
                var finished = this.animationUnits[j];

                // Only the first passed unit can already be initialized; the flag is cleared after
                // it, so later passed units get Initialize first.
                if (!this.initialized)
                {
                    finished.Initialize();
                }

                this.initialized = false;
                finished.Animate(1.0);
                finished.CleanUp();
            }

            this.currentIndex = i;

            // return, if all animations are finished
            if (this.currentIndex >= this.animationUnits.Length)
            {
                return;
            }

            var unit = this.animationUnits[this.currentIndex];

            if (!this.initialized)
            {
                unit.Initialize();
                this.initialized = true;
            }

            // animate
            var p = Math.Max(0,Math.Min(1.0,(x - this.animationProgress[this.currentIndex])/this.animationDurations[this.currentIndex]));

            // Local progress is x relative to the unit's slice, clamped to 0..1; with the example
            // above, x = 0.5 gives the second unit (0.5 − 0.25) / 0.75 = 1/3.
            unit.Animate(p);
        }

        /// <inheritdoc />
        public void CleanUp()
        {
            // Units already passed were cleaned in Animate, so only the active one may still need
            // CleanUp; the guards skip a sequence never initialized or already complete.
            if (this.currentIndex >= 0 && this.currentIndex < this.animationUnits.Length && this.initialized)
            {
                this.animationUnits[this.currentIndex].CleanUp();
            }
        }

        /// <inheritdoc />
        public TimeSpan PreferredDuration
        {
            get
            {
                // The constructor divides each unit's duration by this total.
                TimeSpan result = new TimeSpan();

                foreach (var u in this.animationUnits)
                {
                    result = result + u.PreferredDuration;
                }
                return result;
            }
        }
    }
}
