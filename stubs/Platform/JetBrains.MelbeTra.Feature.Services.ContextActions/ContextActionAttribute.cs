// Stand-in for the language engine's declaration of a context action (an engine, not rebuilt): its group, name and
// description in the options.
using System;

namespace JetBrains.MelbeTra.Feature.Services.ContextActions
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ContextActionAttribute : Attribute
  {
    public string Group { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    /// <summary>Whether it is offered in files that are not the user's own (e.g. of a library).</summary>
    public bool AllowedInNonUserFiles { get; set; }
  }
}
