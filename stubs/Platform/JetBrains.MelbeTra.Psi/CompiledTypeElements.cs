// Stand-in for the language engine's elements of compiled code (the engine is not rebuilt): the type elements of a
// solution's compiled types, read from their assemblies' metadata by reflection, with their members, super types,
// modifiers and attributes; each type gives one element, in the module of its assembly (the solution's assembly of
// that file). A type's immediate inheritors are found among the types of the assemblies whose elements were made.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using JetBrains.Metadata.Reader.API;
using JetBrains.Metadata.Reader.Impl;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Assemblies.Impl;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Psi
{
  [SolutionComponent]
  public class CompiledTypeElements
  {
    private const BindingFlags DeclaredMembers =
      BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    private readonly ISolution mySolution;
    private readonly Dictionary<Type, TypeElement> myElements = new Dictionary<Type, TypeElement>();
    private readonly Dictionary<Assembly, AssemblyModule> myModules = new Dictionary<Assembly, AssemblyModule>();

    public CompiledTypeElements(ISolution solution)
    {
      mySolution = solution;
    }

    /// <summary>The element of the type (of its definition, for a generic type's instance); null for an array, a
    /// pointer or a type parameter.</summary>
    public ITypeElement GetTypeElement(Type type)
    {
      if (type.IsArray || type.IsPointer || type.IsByRef || type.IsGenericParameter)
        return null;
      if (type.IsGenericType && !type.IsGenericTypeDefinition)
        type = type.GetGenericTypeDefinition();
      lock (myElements)
      {
        if (!myElements.TryGetValue(type, out var element))
          myElements[type] = element = type.IsInterface ? new InterfaceElement(this, type)
            : type.IsValueType && !type.IsEnum ? new StructElement(this, type)
            : (TypeElement) new ClassElement(this, type);
        return element;
      }
    }

    /// <summary>The code model's type of the .NET type.</summary>
    internal IType TypeOf(Type type)
    {
      if (type.IsByRef || type.IsPointer)
        return TypeOf(type.GetElementType());
      if (type.IsArray)
        return ClrType.Array(TypeOf(type.GetElementType()), type.GetArrayRank());
      if (type.IsGenericParameter)
        return new ClrType(new ClrTypeName(type.Name), null, false);
      var element = GetTypeElement(type);
      return new ClrType(element.GetClrName(), element, true,
        type.IsGenericType && !type.IsGenericTypeDefinition ? type.GetGenericArguments().Select(TypeOf).ToList() : null);
    }

    /// <summary>The types whose direct super types include the type, among the types of the assemblies met.</summary>
    internal IList<ITypeElement> GetImmediateInheritors(TypeElement typeElement)
    {
      List<Assembly> assemblies;
      lock (myElements)
        assemblies = myElements.Keys.Select(type => type.Assembly).Distinct().ToList();
      return assemblies.SelectMany(LoadableTypes)
        .Where(type => DirectSuperTypes(type).Select(superType => superType.IsGenericType ? superType.GetGenericTypeDefinition() : superType)
          .Contains(typeElement.Type))
        .Select(GetTypeElement).ToList();
    }

    private AssemblyModule ModuleOf(Assembly assembly)
    {
      lock (myModules)
      {
        if (!myModules.TryGetValue(assembly, out var module))
        {
          var factory = mySolution.TryGetComponent<AssemblyFactory>();
          var location = string.IsNullOrEmpty(assembly.Location) ? null : FileSystemPath.Parse(assembly.Location);
          myModules[assembly] = module = new AssemblyModule(location == null ? null : factory?.GetOrCreateAssemblyFile(location.ToAssemblyLocation()).Assembly);
        }
        return module;
      }
    }

    private static IEnumerable<Type> LoadableTypes(Assembly assembly)
    {
      try
      {
        return assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException exception)
      {
        return exception.Types.Where(type => type != null);
      }
    }

    /// <summary>The base type and the interfaces that neither the base type nor another of them brings.</summary>
    private static IEnumerable<Type> DirectSuperTypes(Type type)
    {
      var interfaces = type.GetInterfaces();
      var inherited = new HashSet<Type>((type.BaseType?.GetInterfaces() ?? new Type[0]).Concat(interfaces.SelectMany(i => i.GetInterfaces())));
      var direct = interfaces.Where(i => !inherited.Contains(i));
      return type.BaseType == null ? direct : new[] {type.BaseType}.Concat(direct);
    }

    /// <summary>The module of an assembly's compiled code.</summary>
    internal sealed class AssemblyModule : IPsiModule
    {
      public AssemblyModule(IAssembly assembly) => Assembly = assembly;

      public IAssembly Assembly { get; }

      public JetBrains.Util.Dotnet.TargetFrameworkIds.TargetFrameworkId TargetFrameworkId => Assembly?.TargetFrameworkId;

      public string DisplayName => Assembly?.AssemblyName?.ToString();
    }

    /// <summary>An element of compiled code, with the attributes that its metadata gives it.</summary>
    internal abstract class Element : IClrDeclaredElement, ICompiledElement, IAttributesOwner
    {
      protected Element(CompiledTypeElements owner) => Owner = owner;

      protected CompiledTypeElements Owner { get; }

      protected abstract IList<CustomAttributeData> Attributes { get; }

      public abstract string ShortName { get; }

      public abstract IPsiModule Module { get; }

      public ISolution Solution => Owner.mySolution;

      /// <summary>
      /// Both methods ignore the inherit argument and look only at the attributes declared on this
      /// element itself. The platform, when inherit is set, also takes the attributes the element
      /// inherits from base types or overridden members.
      /// </summary>
      public IList<IAttributeInstance> GetAttributeInstances(bool inherit) =>
        Attributes.Select(attribute => (IAttributeInstance) new AttributeInstance(Owner, attribute)).ToList();

      public bool HasAttributeInstance(IClrTypeName clrName, bool inherit) =>
        Attributes.Any(attribute => attribute.AttributeType.FullName == clrName.FullName);

      public override string ToString() => ShortName;
    }

    internal abstract class TypeElement : Element, ITypeElementWithMembers, IModifiersOwner
    {
      protected TypeElement(CompiledTypeElements owner, Type type) : base(owner) => Type = type;

      public Type Type { get; }

      public override string ShortName => Type.Name.Split('`')[0];

      public override IPsiModule Module => Owner.ModuleOf(Type.Assembly);

      protected override IList<CustomAttributeData> Attributes => Type.GetCustomAttributesData();

      public IClrTypeName GetClrName() => new ClrTypeName(Type.FullName ?? Type.Name);

      public bool IsAbstract => Type.IsAbstract;

      public bool IsSealed => Type.IsSealed;

      /// <summary>
      /// Methods with the special-name flag are dropped here, so operators and conversion operators
      /// are left out along with accessors. The platform's type elements list operators among their
      /// members.
      /// </summary>
      public IList<ITypeMember> GetMembers() =>
        Type.GetFields(DeclaredMembers).Select(field => (ITypeMember) new Field(Owner, this, field))
          .Concat(Type.GetProperties(DeclaredMembers).Select(property => new Property(Owner, this, property)))
          .Concat(Type.GetEvents(DeclaredMembers).Select(@event => new Event(Owner, this, @event)))
          .Concat(Type.GetConstructors(DeclaredMembers).Select(constructor => new Constructor(Owner, this, constructor)))
          .Concat(Type.GetMethods(DeclaredMembers).Where(method => !method.IsSpecialName).Select(method => new Method(Owner, this, method)))
          .Concat(Type.GetNestedTypes(DeclaredMembers).Select(nested => (ITypeMember) Owner.GetTypeElement(nested)))
          .ToList();

      public IList<ITypeElement> GetSuperTypeElements() => DirectSuperTypes(Type).Select(Owner.GetTypeElement).ToList();
    }

    internal sealed class ClassElement : TypeElement, IClass, ITypeMember
    {
      public ClassElement(CompiledTypeElements owner, Type type) : base(owner, type)
      {
      }

      public ITypeElement ContainingType => Type.DeclaringType == null ? null : Owner.GetTypeElement(Type.DeclaringType);
    }

    internal sealed class InterfaceElement : TypeElement, IInterface, ITypeMember
    {
      public InterfaceElement(CompiledTypeElements owner, Type type) : base(owner, type)
      {
      }

      public ITypeElement ContainingType => Type.DeclaringType == null ? null : Owner.GetTypeElement(Type.DeclaringType);
    }

    internal sealed class StructElement : TypeElement, IStruct, ITypeMember
    {
      public StructElement(CompiledTypeElements owner, Type type) : base(owner, type)
      {
      }

      public ITypeElement ContainingType => Type.DeclaringType == null ? null : Owner.GetTypeElement(Type.DeclaringType);
    }

    /// <summary>A member of a compiled type.</summary>
    internal abstract class Member<TInfo> : Element, ITypeMember where TInfo : MemberInfo
    {
      protected Member(CompiledTypeElements owner, TypeElement containingType, TInfo info) : base(owner)
      {
        DeclaringType = containingType;
        Info = info;
      }

      protected TypeElement DeclaringType { get; }

      protected TInfo Info { get; }

      public ITypeElement ContainingType => DeclaringType;

      public override string ShortName => Info.Name;

      public override IPsiModule Module => DeclaringType.Module;

      protected override IList<CustomAttributeData> Attributes => Info.GetCustomAttributesData();

      public override bool Equals(object obj) => obj is Member<TInfo> other && other.Info.Equals(Info);

      public override int GetHashCode() => Info.GetHashCode();
    }

    internal sealed class Field : Member<FieldInfo>, IField, ITypeOwner
    {
      public Field(CompiledTypeElements owner, TypeElement containingType, FieldInfo info) : base(owner, containingType, info)
      {
      }

      public bool IsConstant => Info.IsLiteral;

      public IType Type => Owner.TypeOf(Info.FieldType);
    }

    internal sealed class Property : Member<PropertyInfo>, IProperty, ITypeOwner
    {
      public Property(CompiledTypeElements owner, TypeElement containingType, PropertyInfo info) : base(owner, containingType, info)
      {
      }

      public IType Type => Owner.TypeOf(Info.PropertyType);

      /// <summary>Compiled code doesn't tell an auto-property from another.</summary>
      public bool IsAuto => false;

      public bool IsIndexer => Info.GetIndexParameters().Length > 0;
    }

    internal sealed class Event : Member<EventInfo>, IEvent, ITypeOwner
    {
      public Event(CompiledTypeElements owner, TypeElement containingType, EventInfo info) : base(owner, containingType, info)
      {
      }

      public IType Type => Owner.TypeOf(Info.EventHandlerType);
    }

    internal sealed class Method : Member<MethodInfo>, IMethod, IParametersOwner
    {
      public Method(CompiledTypeElements owner, TypeElement containingType, MethodInfo info) : base(owner, containingType, info)
      {
      }

      public IType ReturnType => Owner.TypeOf(Info.ReturnType);

      public IList<IParameter> Parameters =>
        Info.GetParameters().Select(parameter => (IParameter) new Parameter(Owner, DeclaringType, parameter)).ToList();
    }

    internal sealed class Constructor : Member<ConstructorInfo>, IConstructor, IParametersOwner
    {
      public Constructor(CompiledTypeElements owner, TypeElement containingType, ConstructorInfo info) : base(owner, containingType, info)
      {
      }

      public IType ReturnType => Owner.TypeOf(typeof(void));

      /// <summary>Compiled code doesn't tell the constructor the compiler made from another.</summary>
      public bool IsDefault => false;

      public bool IsPrimary => false;

      public IList<IParameter> Parameters =>
        Info.GetParameters().Select(parameter => (IParameter) new Parameter(Owner, DeclaringType, parameter)).ToList();
    }

    internal sealed class Parameter : Element, IParameter, ITypeOwner
    {
      private readonly TypeElement myType;
      private readonly ParameterInfo myInfo;

      public Parameter(CompiledTypeElements owner, TypeElement type, ParameterInfo info) : base(owner)
      {
        myType = type;
        myInfo = info;
      }

      public override string ShortName => myInfo.Name;

      public override IPsiModule Module => myType.Module;

      protected override IList<CustomAttributeData> Attributes => myInfo.GetCustomAttributesData();

      public IType Type => Owner.TypeOf(myInfo.ParameterType);
    }

    /// <summary>An attribute applied in compiled code, with its arguments.</summary>
    private sealed class AttributeInstance : IAttributeInstance
    {
      private readonly CompiledTypeElements myOwner;
      private readonly CustomAttributeData myData;

      public AttributeInstance(CompiledTypeElements owner, CustomAttributeData data)
      {
        myOwner = owner;
        myData = data;
      }

      public IDeclaredType GetAttributeType() => (IDeclaredType) myOwner.TypeOf(myData.AttributeType);

      public IEnumerable<Pair<string, AttributeValue>> NamedParameters() =>
        myData.NamedArguments.Select(argument => Pair.Of(argument.MemberName, ValueOf(argument.TypedValue)));

      public IEnumerable<AttributeValue> PositionParameters() => myData.ConstructorArguments.Select(ValueOf);

      private AttributeValue ValueOf(CustomAttributeTypedArgument argument)
      {
        if (argument.Value is ReadOnlyCollection<CustomAttributeTypedArgument> values)
          return new AttributeValue((IArrayType) myOwner.TypeOf(argument.ArgumentType), values.Select(ValueOf).ToArray());
        if (argument.Value is Type type)
          return new AttributeValue(myOwner.TypeOf(type));
        return new AttributeValue(argument.Value);
      }
    }
  }
}
