/*
 * Defines an animation that is initialized, animated over a time value and then finished.
 */
using System;

namespace zaldaNia.Canvas.Animation
{
	public interface IAnimation
	{
		void Initialize();

		void Animate(
			double time);

		void Finish();

		TimeSpan PreferredDuration { get; }
	}
}
