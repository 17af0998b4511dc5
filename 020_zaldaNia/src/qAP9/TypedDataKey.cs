using System;

namespace qAP9
{
  /// <summary>
  /// A key identified by its declaring type and its name.
  /// </summary>
  internal sealed class TypedDataKey<T> : cqWj<T>
  {
    public TypedDataKey([Nhpn] Type declaringType, [Nhpn] String name) : base(declaringType, name) { }
    internal TypedDataKey([Nhpn] Type declaringType, String qualifier, [Nhpn] String name) : base(declaringType, qualifier, name) { }
  }
}
