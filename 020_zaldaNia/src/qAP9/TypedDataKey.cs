using System;

namespace qAP9
{
  /// <summary>
  /// A key identified by its declaring type and its name.
  /// </summary>
  internal sealed class TypedDataKey<T> : cqWj<T>
  {
    public TypedDataKey([CanBeNull] Type declaringType, [CanBeNull] String name) : base(declaringType, name) { }
    internal TypedDataKey([CanBeNull] Type declaringType, String qualifier, [CanBeNull] String name) : base(declaringType, qualifier, name) { }
  }
}
