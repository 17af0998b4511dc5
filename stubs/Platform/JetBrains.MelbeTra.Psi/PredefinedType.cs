// Stand-in for the product's .NET types that the language predefines, by their CLR names.
using JetBrains.Metadata.Reader.Impl;

namespace JetBrains.MelbeTra.Psi
{
  public class PredefinedType
  {
    /// <summary>The name of System.Array.</summary>
    public static readonly ClrTypeName ARRAY_FQN = new ClrTypeName("System.Array");
  }
}
