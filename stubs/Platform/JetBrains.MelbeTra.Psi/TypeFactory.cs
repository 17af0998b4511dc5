// Stand-in for the product's factory of the code model's types (the code model is an engine, not rebuilt): types by
// their CLR names (resolved when their element is known), arrays, nullable value types and tuples of them.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Reader.Impl;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi
{
  public static class TypeFactory
  {
    public static IType CreateArrayType(IType elementType, int rank) => ClrType.Array(elementType, rank);

    public static IDeclaredType CreateNullableType(IType underlyingType, IPsiModule module) =>
      new ClrType(new ClrTypeName("System.Nullable`1"), null, underlyingType?.IsResolved ?? false, new[] {underlyingType});

    public static IDeclaredType CreateTupleType(IPsiModule module, IList<TupleTypeComponent> components) =>
      new ClrType(new ClrTypeName("System.ValueTuple`" + components.Count), null, components.All(component => component.Type?.IsResolved ?? false),
        components.Select(component => component.Type).ToList());

    public static IDeclaredType CreateType(ITypeElement typeElement) => new ClrType(typeElement.GetClrName(), typeElement, true);

    public static IDeclaredType CreateType(ITypeElement typeElement, ISubstitution substitution) =>
      new ClrType(typeElement.GetClrName(), typeElement, true,
        typeElement.GetAllTypeParameters().Select(parameter => substitution.Apply(new TypeParameterType(parameter))).ToList());

    /// <summary>The type of the name; not resolved, as no element of it is known here.</summary>
    public static IDeclaredType CreateTypeByCLRName(IClrTypeName name, NullableAnnotation annotation, IPsiModule module) =>
      new ClrType(name, null, false);

    public static IDeclaredType CreateTypeByCLRName(string name, IPsiModule module) => new ClrType(new ClrTypeName(name), null, false);

    /// <summary>The type of what could not be resolved.</summary>
    public static IDeclaredType CreateUnknownType(IPsiModule module) => new ClrType(new ClrTypeName("???"), null, false);

    /// <summary>The type that a type parameter stands for until it is substituted.</summary>
    private sealed class TypeParameterType : IType
    {
      public TypeParameterType(ITypeParameter parameter) => Parameter = parameter;
      public ITypeParameter Parameter { get; }
      public bool IsResolved => true;
      public bool IsOpenType => true;
      public IClrTypeName GetClrName() => null;
      public override string ToString() => Parameter.ShortName;
    }
  }
}
