// Stand-in for the platform's mark of a feature part of the shell (a class that the shell's feature parts container
// makes), by how it is made.
using System;
using JetBrains.Application.Parts;

namespace JetBrains.Application
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ShellFeaturePartAttribute : PartAttribute
  {
    public ShellFeaturePartAttribute()
    {
    }

    public ShellFeaturePartAttribute(Instantiation instantiation)
    {
      Instantiation = instantiation;
    }

    public Instantiation? Instantiation { get; }
  }
}
