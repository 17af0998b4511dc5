using System;
using JetBrains.Application.Parts;

namespace JetBrains.Standalone.TextControl.TextControl.TextControlComponents
{
  /// <summary>
  /// Marks a component of a text control over the editor: the view factory's container of each view of the editor
  /// makes it from the catalog. Written from its callers.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class StandaloneTextControlComponentAttribute : Attribute
  {
    public StandaloneTextControlComponentAttribute(Instantiation instantiation)
    {
      Instantiation = instantiation;
    }

    public Instantiation Instantiation { get; }
  }
}
