// Stand-in for the IDE's mark of a feature suggester, the part that the feature suggestions' host creates: what it
// suggests, when, and whether it needs an open solution.
using System;

namespace JetBrains.IDE.FeatureSuggestion
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class FeatureSuggesterAttribute : Attribute
  {
    public string Description { get; set; }

    public string Precondition { get; set; }

    public bool RequiresSolution { get; set; }
  }
}
