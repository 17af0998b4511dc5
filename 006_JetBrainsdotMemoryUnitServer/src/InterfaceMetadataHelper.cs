/*
 * Builds display names for every interface a type implements, putting the concrete generic
 * argument names of the type's snapshot entry in place of generic parameters. The constructor
 * first maps each generic parameter token to a name: the type's own parameters come from the
 * section's recorded arguments, and each base class's parameters come from the arguments that its
 * subclass passes. Interface names are then resolved against that map, recursing into nested
 * generic arguments and array element types.
 */
namespace JetBrains.dotMemoryUnit.Server
{
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;
  using JetBrains.Util;
  using JetBrains.dotMemory.Dal.Interface;
  using JetBrains.dotMemory.Dal.Interface.Metadata;
  using JetBrains.dotMemory.Model.Interface.TypeNameModel;
  using JetBrains.dotMemory.Model.Metadata;
  using JetBrains.dotMemoryUnit.Properties;
  using JetBrains.Metadata.Access;
  using JetBrains.Metadata.Reader.API;
  using JetBrains.Metadata.Reader.Impl;
  using JetBrains.Util.PaternMatching;
  using JetBrains.Util.PaternMatching.PatternMatching;

  public class InterfaceMetadataHelper
  {
    /// <summary>
    /// Keyed by generic parameter token; filled entirely in the constructor and only read
    /// afterwards.
    /// </summary>
    private readonly Dictionary<MetadataToken, string> myGenericArgumentName = new Dictionary<MetadataToken, string>();
    private readonly IMetadataTypeInfo myTypeInfo;
    private readonly ITypeService myTypeService;
    private readonly ITypeSection myTypeSection;


    private InterfaceMetadataHelper(TypeId typeId, IMetadataTypeInfo typeInfo, ITypeService typeService, ITypeSection typeSection)
    {
      myTypeInfo = typeInfo;
      myTypeService = typeService;
      myTypeSection = typeSection;

      // Must finish before any name is resolved, since resolution looks up parameter tokens in the
      // map.
      FillGenericArgumentsMap(typeId, typeInfo, typeService);
    }

    public static IEnumerable<string> GetInterfaceNames(TypeId typeId, IMetadataTypeInfo typeInfo, ITypeService typeService, ITypeSection typeSection)
    {
      return new InterfaceMetadataHelper(typeId, typeInfo, typeService, typeSection).GetInterfaceNames();
    }

    private void FillGenericArgumentsMap(TypeId typeId, IMetadataTypeInfo typeInfo, ITypeService typeService)
    {
      var objectType = myTypeSection[typeId];

      // Recorded arguments are paired by position with the metadata's generic parameters, so the
      // type's i-th parameter gets the i-th argument.
      for (int i = 0; i < objectType.GenericArguments.Length; i++)
      {
        if (!(typeInfo.GenericParameters[i] is MetadataGenericArgument parameter))
          throw new System.ApplicationException("typeInfo.GenericParameters is not MetadataGenericArgument").AddDataUnsafe("Value", typeInfo.GenericParameters[i]);
        myGenericArgumentName.Add(parameter.Token, TypeNameHelper.GetTypeName(typeService, objectType.GenericArguments[i]));
      }

      // Runs after the type's own parameters are mapped, because base-class arguments may refer to
      // them.
      FillGenericArgumentsMap(typeInfo.Base);
    }

    private void FillGenericArgumentsMap(IMetadataClassType typeClass)
    {
      // Walks from the nearest base upward, so each level's arguments can refer to parameters
      // mapped at the level below.
      for (; typeClass != null; typeClass = typeClass.GetBaseType())
        for (var i = 0; i < typeClass.Arguments.Length; ++i)
        {
          var typeArgumentToken = typeClass.Type.GenericParameters[i].Token;
          var typeArgument = typeClass.Arguments[i];

          // Arguments of other kinds resolve to null, and only non-empty names are stored.
          var argumentName = GetClassGenericArgumentTypeName(typeArgument);
          if (!argumentName.IsEmpty())
            myGenericArgumentName[typeArgumentToken] = argumentName;
        }
    }

    private string GetClassGenericArgumentTypeName(IMetadataType genericArgument)
    {
      return genericArgument
        .Match()
        .With((IMetadataClassType p) => GetTypeName(p))
        .With((IMetadataGenericArgumentReferenceType p) => myGenericArgumentName[p.Argument.Token])
        .With((IMetadataArrayType p) => MakeArrayTypeName(GetClassGenericArgumentTypeName(p.ElementType), p))
        .Default(_ => (string) null)
        .Return<string>();
    }

    private IEnumerable<string> GetInterfaceNames()
    {
      return myTypeInfo.GetAllInterfaces().Select(GetTypeName);
    }

    private string GetTypeName(IMetadataClassType metadataClassType)
    {
      // Non-generic interfaces take their name straight from the type service.
      if (metadataClassType.Arguments.Length == 0)
        return TypeNameHelper.GetTypeName(myTypeService.GetTypeName(metadataClassType));

      return GetGenericTypeName(metadataClassType);
    }

    private string GetGenericTypeName(IMetadataClassType typeMetadata)
    {
      // Takes the generic definition's name and attaches the resolved argument names, which may
      // recurse through further generic types.
      return TypePropertyBase.ComposeGenericTypeName(
        name: TypePropertyBase.GetGenericTypeDefinition(TypeNameHelper.GetTypeName(typeMetadata.Type)),
        genericTypeArguments: typeMetadata.Arguments.Select(GetInterfaceGenericArgumentTypeName).ToArray());
    }

    private string GetInterfaceGenericArgumentTypeName(IMetadataType metadataType)
    {
      return metadataType
        .Match()
        .With((IMetadataClassType p) => GetTypeName(p))
        .With((IMetadataArrayType p) => MakeArrayTypeName(GetInterfaceGenericArgumentTypeName(p.ElementType), p))
        .With((IMetadataGenericArgumentReferenceType p) => myGenericArgumentName[p.Argument.Token])
        .Return<string>();
    }

    private static string MakeArrayTypeName(string elementName, IMetadataArrayType arrayType)
    {
      var stringBuilder = new StringBuilder(elementName);
      stringBuilder.Append("[");
      // Adds one comma per extra dimension: rank 1 on "int" gives "int[]", and rank 3 gives
      // "int[,,]".
      for (int i = 1; i < arrayType.Rank; i++)
        stringBuilder.Append(",");
      stringBuilder.Append("]");
      return stringBuilder.ToString();
    }
  }
}
