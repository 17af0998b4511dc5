// Stand-in for the live templates engine's mark of a provider of a category of scopes' UI: a shell component (its mark
// derives from that one) made as its instantiation says, ordered by its priority, for the kind of scope it filters.
using System;
using JetBrains.Application.Parts;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ScopeCategoryUIProviderAttribute : JetBrains.Application.ShellComponentAttribute
  {
    public ScopeCategoryUIProviderAttribute()
    {
    }

    public ScopeCategoryUIProviderAttribute(Instantiation instantiation) : base(instantiation)
    {
    }

    public double Priority { get; set; }

    public ScopeFilter ScopeFilter { get; set; }
  }
}
