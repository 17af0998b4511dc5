namespace zaldaNia.Canvas.Animation {
  using System;

  /// <summary>
  /// Callback for a single step of an animation.
  /// </summary>
  public delegate void AnimationStepHandler(double time);

  /// <summary>
  /// Interface for animations.
  /// </summary>
  public interface IAnimation {
    /// <summary>Called before the animation is to be <see cref="Update(double)">played</see>.</summary>
    void Initialize();

    /// <summary>Called repeatedly while the animation is played.</summary>
    /// <param name="time">The actual time of the animation.</param>
    void Update(double time);

    /// <summary>Called when the animation has been played completely.</summary>
    void Finish();

    /// <summary>
    /// Gets the duration to be used for the animation if no other duration is specified.
    /// </summary>
    TimeSpan PreferredDuration { get; }
  }
}
