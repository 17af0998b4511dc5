// Stand-in for the product's .NET types that the language predefines, by their CLR names, for a module.
using JetBrains.Metadata.Reader.Impl;

namespace JetBrains.MelbeTra.Psi
{
  public class PredefinedType
  {
    /// <summary>The name of System.Array.</summary>
    public static readonly ClrTypeName ARRAY_FQN = new ClrTypeName("System.Array");

    /// <summary>The name of the attribute that marks what the compiler made.</summary>
    public static readonly ClrTypeName COMPILER_GENERATED_ATTRIBUTE_CLASS = new ClrTypeName("System.Runtime.CompilerServices.CompilerGeneratedAttribute");

    /// <summary>The name of System.String.</summary>
    public static readonly ClrTypeName STRING_FQN = new ClrTypeName("System.String");

    private static readonly System.Collections.Generic.HashSet<string> ourPredefinedNames = new System.Collections.Generic.HashSet<string>
    {
      "System.Boolean", "System.Object", "System.Byte", "System.SByte", "System.Int16", "System.UInt16", "System.Int32", "System.UInt32",
      "System.Int64", "System.UInt64", "System.Decimal", "System.Single", "System.Double", "System.String", "System.Char", "System.Void"
    };

    /// <summary>Whether the language predefines the type of the name (a keyword names it).</summary>
    public static bool IsPredefinedType(JetBrains.Metadata.Reader.API.IClrTypeName clrName) => ourPredefinedNames.Contains(clrName.FullName);

    public PredefinedType(IPsiModule module) => Module = module;

    public IPsiModule Module { get; }

    public IDeclaredType Bool => Of("System.Boolean");
    public IDeclaredType Object => Of("System.Object");
    public IDeclaredType Byte => Of("System.Byte");
    public IDeclaredType Sbyte => Of("System.SByte");
    public IDeclaredType Short => Of("System.Int16");
    public IDeclaredType Ushort => Of("System.UInt16");
    public IDeclaredType Int => Of("System.Int32");
    public IDeclaredType Uint => Of("System.UInt32");
    public IDeclaredType Long => Of("System.Int64");
    public IDeclaredType Ulong => Of("System.UInt64");
    public IDeclaredType Decimal => Of("System.Decimal");
    public IDeclaredType Float => Of("System.Single");
    public IDeclaredType Double => Of("System.Double");
    public IDeclaredType String => Of("System.String");
    public IDeclaredType Char => Of("System.Char");
    public IDeclaredType Void => Of("System.Void");
    public IDeclaredType IEnumerable => Of("System.Collections.IEnumerable");

    /// <summary>A predefined type, resolved as the runtime always knows it.</summary>
    private static IDeclaredType Of(string clrName) => new ClrType(new ClrTypeName(clrName), null, true);
  }
}
