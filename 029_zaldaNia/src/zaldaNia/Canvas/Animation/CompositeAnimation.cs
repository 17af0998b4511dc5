using System;
using System.Collections.Generic;

namespace zaldaNia.Canvas.Animation
{
  /// <summary>
  /// A composite animation runs a number of animations as one animation. The order of animations
  /// that are registered with this animation will be preserved. The preferred duration is the longest
  /// preferred duration of the single animations.
  /// </summary>
  public class CompositeAnimation : IAnimation
  {
    private readonly List<IAnimation> children;

    /// <summary>
    /// Creates a new instance of <see cref="CompositeAnimation"/>
    /// </summary>
    public CompositeAnimation(IEnumerable<IAnimation> children)
    {
      this.children = new List<IAnimation>(children);
    }

    public CompositeAnimation() : this(new IAnimation[0])
    {
    }

    public virtual void AddChild(IAnimation child)
    {
      this.children.Add(child);
    }

    public virtual void Initialize()
    {
      foreach(IAnimation animation in children)
      {
        animation.Initialize();
      }
    }

    public virtual void Update(Double time)
    {
      foreach(IAnimation animation in children)
      {
        animation.Update(time);
      }
    }

    public virtual void Finish()
    {
      foreach(IAnimation animation in children)
      {
        animation.Finish();
      }
      // Children are dropped after Finish, so the instance can be filled again and reused.
      children.Clear();
    }

    public virtual TimeSpan PreferredDuration
    {
      get {
        var timeSpan = TimeSpan.Zero;
        foreach(var item in this.children)
        {
          // With no children the duration is TimeSpan.Zero.
          if(item.PreferredDuration <= timeSpan) continue;
          timeSpan = item.PreferredDuration;
        }
        return timeSpan;
      }
    }
  }
}
