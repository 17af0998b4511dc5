// Stand-in for the platform's registration of a view in the IDE's view registry, by its kind.
using System;

namespace JetBrains.Application.UI.Automation
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ViewAttribute : Attribute
  {
    public ViewAttribute()
    {
    }

    public ViewAttribute(ViewKind kind)
    {
      Kind = kind;
    }

    public ViewKind Kind { get; }
  }
}
