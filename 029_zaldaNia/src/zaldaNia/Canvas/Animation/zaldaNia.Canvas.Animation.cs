/*
 * Declares an animation contract with setup, time-step and finish calls plus a preferred duration.
 */
namespace zaldaNia.Canvas.Animation {
  public delegate void AnimationProgressHandler(double time);

  public interface IAnimation {
    void Initialize();
    void Animate(double time);
    void Finish();
    System.TimeSpan PreferredDuration { get; }
  }
}
