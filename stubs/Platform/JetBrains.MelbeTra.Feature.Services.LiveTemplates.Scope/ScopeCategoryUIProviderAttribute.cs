// Stand-in for the live templates engine's mark of a provider of a category of scopes' UI: a component made as its
// instantiation says, ordered by its priority, for the kind of scope it filters.
using System;
using JetBrains.Application.Parts;

namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Scope
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ScopeCategoryUIProviderAttribute : Attribute
  {
    public ScopeCategoryUIProviderAttribute()
    {
    }

    public ScopeCategoryUIProviderAttribute(Instantiation instantiation)
    {
      Instantiation = instantiation;
    }

    public Instantiation? Instantiation { get; }

    public double Priority { get; set; }

    public ScopeFilter ScopeFilter { get; set; }
  }
}
