// Stand-in for the platform's mark of a part, a class that a catalog lists by its attribute.
using System;

namespace JetBrains.Application.Parts
{
  [AttributeUsage(AttributeTargets.Class)]
  public abstract class PartAttribute : Attribute
  {
  }
}
