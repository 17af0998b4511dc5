using zaldaNia.Support;

using System;

namespace zaldaNia.jalsaTro.GraphML.Parser
{
  /// <summary>
  /// An enumeration that specifies the precedence among several handlers for the same or matching (including inheritance) target type.
  /// </summary>
  public enum ProcessingPrecedence
  {
    /// <summary>
    /// The lowest possible precedence value.
    /// </summary>
    First = Int32.MinValue,
    /// <summary>
    /// This precedence setting specifies that a serializer should be applied before its matching target type owner.
    /// </summary>
    BeforeOwner = -20,
    /// <summary>
    /// This precedence setting specifies that a serializer should be applied before its matching target type children.
    /// </summary>
    BeforeChildren = -10,
    /// <summary>
    /// This is the normal precedence of serializers.
    /// </summary>
    Default = 0,
    /// <summary>
    /// This precedence setting specifies that a serializer should be applied after its matching target type children.
    /// </summary>
    AfterChildren = 10,
    /// <summary>
    /// This precedence setting specifies that a serializer should be applied after its matching target type owner.
    /// </summary>
    AfterOwner = 20,
    /// <summary>
    /// The highest possible precedence value.
    /// </summary>
    Last = Int32.MaxValue
  }
}
