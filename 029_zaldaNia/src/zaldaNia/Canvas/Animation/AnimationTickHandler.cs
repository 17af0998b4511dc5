/*
 * Declares the callback that is invoked on each animation step with the current time.
 */
namespace zaldaNia.Canvas.Animation
{
	public delegate void AnimationTickHandler(double time);
}
