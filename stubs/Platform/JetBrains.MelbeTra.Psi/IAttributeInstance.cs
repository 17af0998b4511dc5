// Stand-in for the product's attribute as applied to an element: its type and its arguments.
using System.Collections.Generic;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Psi
{
  public interface IAttributeInstance
  {
    IDeclaredType GetAttributeType();

    /// <summary>The arguments given by name, with their names.</summary>
    IEnumerable<Pair<string, AttributeValue>> NamedParameters();

    /// <summary>The arguments given by position, in order.</summary>
    IEnumerable<AttributeValue> PositionParameters();
  }
}
