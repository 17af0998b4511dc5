// Stand-in for WPF's mark of the types a value converter converts between (Mono has no WPF): what 037's converter bears.
using System;

namespace System.Windows.Data
{
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class ValueConversionAttribute : Attribute
  {
    public ValueConversionAttribute(Type sourceType, Type targetType)
    {
      SourceType = sourceType;
      TargetType = targetType;
    }

    public Type SourceType { get; }

    public Type TargetType { get; }
  }
}
