/*
 * Splits an open generic type string at its backtick into the type name and the number of generic
 * arguments, which Info carries together.
 */
using JetBrains.Annotations;
using JetBrains.Util.Extension;

namespace JetBrains.dotMemoryUnit.Server.Model
{
  public static class GenericType
  {
    public struct Info
    {
      public readonly int ArgumentsCount;
      public readonly string TypeName;
      public Info(int argumentsCount, string typeName)
      {
        ArgumentsCount = argumentsCount;
        TypeName = typeName;
      }

      public override string ToString()
      {
        // Renders as name, colon, count, for example List:2.
        return TypeName + ":" + ArgumentsCount;
      }
    }

    [NotNull]
    public static Info SplitIntoArgumentsNumberAndTypeNameWithoutGenericMark(
      [NotNull] string openGenericTypeString)
    {
      if (openGenericTypeString == null) throw new System.ArgumentNullException(nameof(openGenericTypeString));

      // For "List`2" the split gives "List" and "2", so the result is Info(2, "List"); a string
      // without a backtick has no second part and indexing it throws, and a non-numeric count
      // makes int.Parse throw.
      var typeNameAndArgumentsNumber = openGenericTypeString.Split('`');
      var numberOfGenericArguments = int.Parse(typeNameAndArgumentsNumber[1]);
      return new Info(numberOfGenericArguments, typeNameAndArgumentsNumber[0]);
    }

    public static Info GetArgumentsNumber(
      [NotNull] string openGenericTypeString)
    {
      if (openGenericTypeString == null) throw new System.ArgumentNullException(nameof(openGenericTypeString));

      var numberOfGenericArguments = int.Parse(openGenericTypeString.SubstringAfter("`"));
      // Unlike the method above, TypeName keeps the whole input: "List`2" gives Info(2, "List`2").
      return new Info(numberOfGenericArguments, openGenericTypeString);
    }
  }
}
