// Stand-in for the platform's base of the marks of components that a container of their own kind creates.
using System;

namespace JetBrains.Application.Parts
{
  [AttributeUsage(AttributeTargets.Class)]
  public abstract class ComponentAttribute : PartAttribute
  {
  }
}
