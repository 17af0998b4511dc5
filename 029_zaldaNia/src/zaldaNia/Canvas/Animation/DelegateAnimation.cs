/*
 * Forwards each step's time to the handler and needs no setup, so Initialize is empty. Finish
 * calls the handler once more with 1, so the animation ends at its final state whatever time
 * Update last received.
 */
using System;

namespace zaldaNia.Canvas.Animation
{
  /// <summary>
  /// An animation that hands each of its steps to a callback.
  /// </summary>
  public class DelegateAnimation : IAnimation
  {
    private readonly AnimationStepHandler handler;
    private readonly TimeSpan preferredDuration;

    public DelegateAnimation(AnimationStepHandler handler, TimeSpan preferredDuration)
    {
      this.handler = handler;
      this.preferredDuration = preferredDuration;
    }

    public TimeSpan PreferredDuration
    {
      get { return preferredDuration; }
    }

    public void Initialize()
    {
    }

    public void Update(double time)
    {
      handler(time);
    }

    public void Finish()
    {
      handler(1);
    }
  }
}
