using System;
using System.Windows;
using zaldaNia.Support;

namespace zaldaNia.Canvas.Animation
{
	///<summary>
	/// An easing function for animations that applies Newton's acceleration model to the base animation.
	/// This animation starts out slowly, accelerates towards a constant speed, and then decelerates towards the end of 
	/// the duration.
	/// </summary>
	public class EasedAnimation : IAnimation
	{
		private readonly IAnimation baseAnimation;
		private readonly EaseCurve easeCurve;

	    /// <summary>
	    /// Creates a new instance based on the given animation.  The new animation will call Initialize,
	    /// Update, and Finish on the given base animation.
	    /// <para>
	    /// This constructor creates an instance with easeIn = 0.5 and easeOut = 0.5
	    /// </para>
    	/// </summary>
    	/// <param name="baseAnimation">the base animation to apply easing on top of.</param>
		public EasedAnimation(IAnimation baseAnimation) : this(baseAnimation, 0.5, 0.5)
		{
		}

	    /// <summary>
	    /// Creates a new instance based on the given animation.  The new animation will call Initialize,
	    /// Update, and Finish on the given base animation.  The given easeIn and easeOut parameters determine
	    /// the point at which the animation reaches a constant speed and the point at which it starts to 
	    /// decelerate back to a halt like:
	    /// <pre>
	    ///    /----------------\
	    ///   /                  \
	    ///  /                    \
	    ///  <------><----><------>
	    /// </pre>
	    /// For example, given easeIn = 0.25 and easeOut = 0.9, the animation would accelerate during the first 25%
	    /// of the duration, transform to a constant velocity for 65% of the duration, and then, finally, apply a slow-in
	    /// function to the remaining 10%.
	    /// </summary>
    	/// <param name="baseAnimation">the base animation to apply easing on top of</param>
    	/// <param name="easeIn">the fraction in which the animation applies slow-in easing</param>
    	/// <param name="easeOut">the fraction of the duration after which the animation applies slow-out easing</param>
		public EasedAnimation(IAnimation baseAnimation, double easeIn, double easeOut)
		{
			this.baseAnimation = baseAnimation;
			easeCurve = new EaseCurve(easeIn, easeOut);
		}

	    /// <summary>
	    /// Initialize this instance
	    /// </summary>
		public virtual void Initialize()
		{
			baseAnimation.Initialize();
		}

	    /// <summary>
	    /// See <see cref="IAnimation.Update"/>
	    /// </summary>
    	/// <param name="time">See <see cref="IAnimation.Update"/>.</param>
		public virtual void Update(double time)
		{
			// Only the progress passed on is reshaped; the base animation keeps its own duration
			// and lifecycle.
			baseAnimation.Update(easeCurve.Interpolate(time));
		}

	    /// <summary>
	    /// See <see cref="IAnimation.Finish"/>
	    /// </summary>
		public virtual void Finish()
		{
			baseAnimation.Finish();
		}

	    /// <summary>
	    /// See <see cref="IAnimation.PreferredDuration"/>
	    /// </summary>
		public TimeSpan PreferredDuration
		{
			get { return baseAnimation.PreferredDuration; }
		}


		
		/// <summary>
		/// Maps linear progress in 0..1 to eased progress in 0..1, continuous in value and speed at
		/// easeIn and easeOut.
		/// </summary>
		internal sealed class EaseCurve
		{

			private readonly double velocity;
			private readonly double easeIn;
			private readonly double easeOut;

			public EaseCurve(double easeIn, double easeOut)
			{
				// The speed reached in the linear middle part, chosen so that the whole curve
				// covers exactly 1. With easeIn = 0.25 and easeOut = 0.9 this is 2 / 1.65, about
				// 1.21; easeIn equal to 1 + easeOut would divide by zero.
				velocity = 2d/(1d - easeIn + easeOut);
				this.easeIn = easeIn;
				this.easeOut = easeOut;
			}

			public double Interpolate(double time)
			{
				// Times outside 0..1 are clamped, so the base animation never sees a progress
				// below 0 or above 1.
				if (0d >= time)
				{
					return 0d;
				}
				if (1d <= time)
				{
					return 1d;
				}
				if (easeIn > time)
				{
					// Accelerating part: a parabola that starts at zero speed and reaches the full
					// velocity at easeIn. With the default 0.5/0.5, velocity is 2, so time 0.25
					// maps to 2 / 1 * 0.0625 = 0.125.
					return velocity/(2d*easeIn)*time*time;
				}
				if (easeOut < time)
				{
					// Decelerating part mirrors the accelerating one, measured back from the end,
					// so the curve arrives at 1 with zero speed.
					double remaining = 1d - time;
					return 1d - velocity/(2d - 2d*easeOut)*remaining*remaining;
				}
				// Linear part: starts where the parabola ended, at velocity * easeIn / 2, and
				// grows at the constant velocity.
				return velocity*(time - easeIn/2d);
			}
		}
	}
}
