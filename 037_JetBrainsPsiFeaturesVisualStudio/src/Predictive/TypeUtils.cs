/*
 * Turns type names written as text, such as "int?", "string[,]", "(int a, string b)" or
 * "System.Collections.Generic.List<int>", into PSI types of a module. ToDeclaredType maps C#
 * keywords to predefined types, then tries the nested, array, tuple and nullable forms. Each of
 * these forms strips its own syntax and recurses on the parts. Any other name goes to BuildType,
 * which parses it as a C# type usage, finds the namespace prefix, builds the CLR name below it and
 * substitutes type arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Reader.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Tree;
using JetBrains.MelbeTra.Psi.Modules;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.VisualStudio.Debugger.Predictive
{
  public static class TypeUtils
  {
    /// <summary>
    /// Scans backwards from the character before the closing bracket and adds one rank per
    /// character up to '['. "int[,]" gives type "int" with rank 2, and "int[]" gives "int" with
    /// rank 1. Any other character makes the result false.
    /// </summary>
    public static bool IsArray(string name, out string type, out int rank)
    {
      type = name;
      rank = 0;

      if (!name.EndsWith("]") || name.Length < 2)
        return false;

      var i = 0;

      for (i = name.Length - 2; i >= 0; i--)
      {
        rank++;

        if (name[i] == ',')
          continue;

        if (name[i] == '[')
          break;

        return false;
      }

      type = name.Substring(0, i);

      return true;
    }

    /// <summary>
    /// Only a trailing '?' is recognized; "int?" wraps the resolved "int" in a nullable type.
    /// </summary>
    public static bool IsNullable(string name, IPsiModule module, out IDeclaredType type)
    {
      if (name.EndsWith("?"))
      {
        var clean = name.Remove(name.Length - 1);
        type = TypeFactory.CreateNullableType(ToDeclaredType(clean, module), module);
        return true;
      }

      type = null;
      return false;
    }

    /// <summary>
    /// Splits "Foo{Bar}" at the first '{' and the last '}' into src "Foo" and dest "Bar". A name
    /// without braces, or with '}' before '{', returns false with src set to the whole name.
    /// </summary>
    public static bool IsNested(string name, out string dest, out string src)
    {
      var srcIndex = name.IndexOf('{') + 1;
      var destIndex = name.LastIndexOf('}');

      if (srcIndex > destIndex || srcIndex == 0 && destIndex == -1)
      {
        src = name;
        dest = null;
        return false;
      }

      src = name.Substring(0, srcIndex - 1);
      dest = name.Substring(srcIndex, destIndex - srcIndex);
      return true;
    }

    public static bool IsTuple(string name, IPsiModule module, out IDeclaredType tupleType)
    {
      if (name.First() != '(' || name.Last() != ')')
      {
        tupleType = null;
        return false;
      }

      var index = 1;
      var components = new List<TupleTypeComponent>();

      // Walks the text between the parentheses one component at a time, skipping whitespace. Each
      // component is "Type" or "Type name", split on a space.
      while (name.Length - 2 >= index)
      {
        if (char.IsWhiteSpace(name[index]))
        {
          index++;
          continue;
        }

        // typeLength is really the index of the component's last character. In "(int a, string b)"
        // the comma at 6 bounds "int a". The last component has no comma, so -1 - 1 gives -2 and
        // the closing parenthesis at 16 bounds "string b" instead.
        var typeLength = name.IndexOf(name[index] == '(' ? ')' : ',', index) - 1;
        if (typeLength == -2)
          typeLength = name.IndexOf(')') - 1;
        var typeSplit = name.Substring(index, typeLength - index + 1).Split(' ');
        var typeName = typeSplit.HasAtLeast(2) ? typeSplit[1] : null;

        components.Add(new TupleTypeComponent(ToDeclaredType(typeSplit[0], module), typeName));
        index = typeLength + 2;
      }

      tupleType = TypeFactory.CreateTupleType(module, components);
      return true;
    }

    public static IType ToDeclaredType(string name, IPsiModule module)
    {
      var resolver = module.GetPredefinedType();
      int rank;
      string src, dest, arrayType;
      // Keywords are matched exactly, so CLR names such as "System.Int32" fall through to
      // BuildType.
      switch (name)
      {
        case "bool":
          return resolver.Bool;
        case "object":
          return resolver.Object;
        case "byte":
          return resolver.Byte;
        case "sbyte":
          return resolver.Sbyte;
        case "short":
          return resolver.Short;
        case "ushort":
          return resolver.Ushort;
        case "int":
          return resolver.Int;
        case "uint":
          return resolver.Uint;
        case "long":
          return resolver.Long;
        case "ulong":
          return resolver.Ulong;
        case "decimal":
          return resolver.Decimal;
        case "float":
          return resolver.Float;
        case "double":
          return resolver.Double;
        case "string":
          return resolver.String;
        case "char":
          return resolver.Char;
        case "void":
          return resolver.Void;
      }

      // Order matters here. Arrays are tried before nullable, so "int?[]" becomes an array of
      // nullable int, while "int[]?" fails the array check and becomes a nullable array.
      if (IsNested(name, out dest, out src))
      {
        // The outer part wins when it resolves; otherwise the part inside the braces is used.
        return FilterResolved(ToDeclaredType(src, module)) ?? ToDeclaredType(dest, module);
      }

      if (IsArray(name, out arrayType, out rank))
      {
        return TypeFactory.CreateArrayType(ToDeclaredType(arrayType, module), rank);
      }

      if (IsTuple(name, module, out IDeclaredType tupleType))
      {
        return tupleType;
      }

      if (IsNullable(name, module, out IDeclaredType type))
      {
        return type;
      }

      return BuildType(name, module);
    }

    [CanBeNull]
    private static IType FilterResolved(this IType type)
    {
      return type.IsResolved ? type : null;
    }

    public static IDeclaredType BuildType(string name, IPsiModule module)
    {
      var typeUsage = CSharpElementFactory.GetInstance(module, true).CreateTypeUsage(name);
      return BuildType(module, typeUsage);
    }

    private static IDeclaredType BuildType(IPsiModule module, ITypeUsage typeUsage)
    {
      var symbolScope = module.GetPsiServices().Symbols.GetSymbolScope(LibrarySymbolScope.FULL, false);
      // Usages that are not user type references end in an unknown type.
      if (typeUsage is IUserTypeUsage userTypeUsage)
      {
        var refName = userTypeUsage.ScalarTypeName;
        // The full reference is tried first and then each qualifier, so the longest prefix that
        // names a namespace is found. For "System.Collections.Generic.List<int>" that prefix is
        // "System.Collections.Generic".
        var typeNamespace = FindNamespace(refName, symbolScope);
        if (typeNamespace != null)
        {
          var typeName = FindType(typeNamespace);
          var typeElement = symbolScope.GetTypeElementByCLRName(typeName);

          // When no type element exists in scope, a type is still created from the CLR name alone.
          var declaredType = typeElement != null 
                               ? TypeFactory.CreateType(typeElement) 
                               : TypeFactory.CreateTypeByCLRName(typeName, NullableAnnotation.Unknown, module);

          var typeUsageTypeElement = declaredType.GetTypeElement() ?? typeElement;
          var typeParameters = typeUsageTypeElement?.GetAllTypeParameters();
          if (typeUsageTypeElement != null && typeParameters.Any())
          {
            // The i-th argument yielded is bound to the i-th entry of GetAllTypeParameters, and
            // each argument's text is converted again through ToDeclaredType.
            var typeArguments = CollectTypeArguments(refName);
            var typeIndex = 0;
            var substitutionMap = new Dictionary<ITypeParameter, IType>(typeParameters.Count);
            foreach (var typeArgument in typeArguments)
            {
              substitutionMap.Add(typeParameters[typeIndex++], ToDeclaredType(typeArgument.GetText(), module));
            }

            var substitution = EmptySubstitution.INSTANCE.Extend(substitutionMap);
            return TypeFactory.CreateType(typeUsageTypeElement, substitution);
          }

          return declaredType;
        }
      }

      return TypeFactory.CreateUnknownType(module);
    }

    private static IReferenceName FindNamespace(IReferenceName name, ISymbolScope symbolScope)
    {
      for (; name != null; name = name.Qualifier)
      {
        var namespaceName = name.QualifiedName;
        if (symbolScope.GetNamespace(namespaceName) != null)
          return name;
      }

      return null;
    }

    /// <summary>
    /// Walks outward from the namespace reference through its parents. The first type segment is
    /// joined with '.' and each nested type after it with '+', and each segment's type-argument
    /// count is recorded, so List&lt;int&gt; gives "System.Collections.Generic.List" with count 1.
    /// </summary>
    private static ClrTypeName FindType(IReferenceName name)
    {
      var builder = new StringBuilder(name.QualifiedName);
      var typeParameters = new List<int>();
      var needDot = true;

      while (true)
      {
        if (!(name.Parent is IReferenceName parent))
          break;

        builder.Append(needDot ? '.' : '+')
               .Append(parent.ShortName);

        typeParameters.Add(parent.TypeArgumentList?.TypeArguments.Count ?? 0);

        name = parent;
        needDot = false;
      }

      // Counts are collected outermost first, the order ClrTypeName expects.
      return new ClrTypeName(builder.ToString(), typeParameters);
    }

    /// <summary>
    /// Yields arguments from the innermost reference outward through qualifiers, with each list
    /// reversed, so Outer&lt;A&gt;.Inner&lt;B, C&gt; yields C, B, A.
    /// </summary>
    private static IEnumerable<ITypeUsage> CollectTypeArguments(IReferenceName referenceName)
    {
      while (referenceName != null)
      {
        var typeArguments = referenceName.TypeArgumentList?.TypeArgumentNodes?.Reverse<ITypeUsage>();
        if (typeArguments != null)
          foreach (var typeArgument in typeArguments)
            yield return typeArgument;

        referenceName = referenceName.Qualifier;
      }
    }
  }
}
