// Stand-in for the IDE integration's mark of a component of a text control in Visual Studio's editor: the host makes
// one for each text control that Visual Studio opens, with its envoy, while the text control lives.
using System;
using JetBrains.Application;
using JetBrains.Application.Parts;

namespace JetBrains.Platform.VisualStudio.SinceVs10.TextControl
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class VsTextControlComponentAttribute : Attribute
  {
    public VsTextControlComponentAttribute()
    {
    }

    public VsTextControlComponentAttribute(Instantiation instantiation)
    {
      Instantiation = instantiation;
    }

    public VsTextControlComponentAttribute(Lifecycle lifecycle, Creation creation)
    {
    }

    /// <summary>Null for a component made with the text control.</summary>
    public Instantiation? Instantiation { get; }
  }
}
