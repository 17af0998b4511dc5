// Stand-in for the live templates engine's base of a scope point (an engine, not rebuilt): the quick list of its kind
// of point.
using System;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope
{
  public abstract class TemplateScopePoint : ITemplateScopePoint
  {
    /// <summary>One quick list for each kind of point.</summary>
    public virtual Guid QuickListUID => GetType().GUID;
  }
}
