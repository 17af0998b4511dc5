using System;

namespace zaldaNia.Canvas.Animation
{
  /// <summary>
  /// Callback that is invoked with the progress of an animation.
  /// </summary>
  public delegate void AnimationProgressHandler(double time);

  /// <summary>
  /// Interface for animations.
  /// </summary>
  public interface IAnimation
  {
    void Initialize();

    /// <summary>
    /// time is the progress of the animation, passed between Initialize and Cleanup.
    /// </summary>
    void Animate(double time);

    void Cleanup();

    TimeSpan PreferredDuration { get; }
  }
}
