// Stand-in for the platform's mark of a zone activator: the component catalog creates it and asks which zones to turn on.
using System;

namespace JetBrains.Application.Environment
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ZoneActivatorAttribute : Attribute
  {
    public ZoneActivatorAttribute()
    {
    }

    /// <summary>An activator that the container creates as a component, as the instantiation says.</summary>
    public ZoneActivatorAttribute(JetBrains.Application.Parts.Instantiation instantiation)
    {
    }
  }
}
