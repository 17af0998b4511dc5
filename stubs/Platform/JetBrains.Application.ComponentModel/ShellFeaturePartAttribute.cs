// Stand-in for the platform's mark of a feature part of the shell: a class that the shell's feature parts container makes.
using System;
using JetBrains.Application.Parts;

namespace JetBrains.Application.ComponentModel
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ShellFeaturePartAttribute : PartAttribute
  {
  }
}
