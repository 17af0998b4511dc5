/*
 * Converts a runtime type id into a TypeInfo holding the full name, the generic arguments as
 * caller-supplied indices, and any array ranks. Array layers are peeled off until a regular type
 * is reached. Generic arguments are resolved through the callback, which lets the caller assign
 * indices recursively.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface.Metadata;
using JetBrains.dotMemoryUnit.ByTypeGrouping;
using JetBrains.dotMemoryUnit.Server.Model.Interface;
using JetBrains.dotMemoryUnit.Server.Writer.Formatting;
using Armature;
using System.Linq;

namespace JetBrains.dotMemoryUnit.Server.Model {
  [UsedImplicitly]
  internal class TypeInfoService : ITypeInfoService {
    [NotNull] readonly IMetadataService myMetadataService;

    public TypeInfoService([NotNull] IMetadataService metadataService) {
      myMetadataService = metadataService ?? throw new ArgumentNullException(nameof(metadataService));
    }

    public TypeInfo GetTypeInfo(TypeId typeId, Func<TypeId, int> typeIndexFunc) {
      if (typeIndexFunc == null)
        throw new ArgumentNullException(nameof(typeIndexFunc));

      var runtimeType = myMetadataService.GetRuntimeType(typeId);
      List<int> arrayRanks = null;
      IRuntimeRegularType regularType;

      // Each array layer adds its rank, from the outermost layer inward. For a jagged array whose
      // outer rank is 1 and whose element is a rank-2 array of int, the ranks become [1, 2] and
      // the loop ends at int.
      for (; ; ) {
        if (!runtimeType.IsArray(out var arrayType))
          break;

        if (arrayRanks == null)
          arrayRanks = new List<int>();

        arrayRanks.Add(arrayType.Rank);
        runtimeType = arrayType.RuntimeElementType;
      }

      // Only a regular type may remain after the arrays are unwrapped; anything else throws.
      if (!runtimeType.IsRegular(out regularType))
        throw new UnsupportedTypeException(runtimeType);

      var arrayRanksArray = arrayRanks?.ToArray();
      int[] genericsArray = null;

      // Without generic arguments, genericsArray stays null, and arrayRanksArray is likewise null
      // for a non-array type.
      if (regularType.RuntimeGenerics.Count > 0) {
        genericsArray = new int[regularType.RuntimeGenerics.Count];

        for (var i = 0; i < regularType.RuntimeGenerics.Count; i++) {
          genericsArray[i] = typeIndexFunc(regularType.RuntimeGenerics[i].Id);
        }
      }

      var moduleGuid = Guid.Empty;

      return new TypeInfo(
        moduleGuid,
        regularType.GetFullName(),
        genericsArray,
        arrayRanksArray);
    }
  }
}
