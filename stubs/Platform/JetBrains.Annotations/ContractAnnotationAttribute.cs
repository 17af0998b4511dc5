// Stand-in for the platform's code annotation that states how a method's output follows its input; it has no effect.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
  public sealed class ContractAnnotationAttribute : Attribute
  {
    public ContractAnnotationAttribute(string contract)
    {
    }
  }
}
