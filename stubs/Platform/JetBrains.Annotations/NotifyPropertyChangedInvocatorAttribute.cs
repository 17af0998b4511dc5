// Stand-in for the annotation that marks the method raising a class's PropertyChanged.
using System;

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
  {
  }
}
