/*
 * Filters a type aggregate by whether each type's declaration lists one of the given interfaces,
 * matched by fully qualified name. The constructor sorts the names once so that FilterTraffic can
 * look each interface up with BinarySearch. Arrays are handled apart and never count as matching.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.dotMemory.Model.Interface.Metadata;
using JetBrains.dotMemoryUnit.Server.Model.Interface;
using JetBrains.Util;
using JetBrains.Util.DataStructures;

namespace JetBrains.dotMemoryUnit.Server.Model
{
  public class InterfaceTrafficGenerator : ITrafficTypeGenerator
  {
    /// <summary>
    /// True keeps types that list a named interface; false keeps all other types, arrays included.
    /// </summary>
    private readonly bool myEqual;
    private readonly string[] myInterfaceNames;

    [NotNull]
    private readonly IMetadataService myMetadataService;

    public InterfaceTrafficGenerator(bool equal, [NotNull, ItemNotNull] string[] interfaceNames, [NotNull] IMetadataService metadataService)
    {
      // An empty array is rejected with the same ArgumentNullException as null.
      if (CollectionUtil.IsNullOrEmpty(interfaceNames)) throw new ArgumentNullException(nameof(interfaceNames));
      if (metadataService == null) throw new ArgumentNullException(nameof(metadataService));

      myEqual = equal;
      myMetadataService = metadataService;
      myInterfaceNames = interfaceNames;
      // Sorting is required for the BinarySearch lookups in FilterTraffic.
      myInterfaceNames.Sort();
    }

    public TypeAggregate FilterTraffic([NotNull] IEntityReference<TypeAggregate> parent, [NotNull] IExecutionController ec)
    {
      using (var lifetime = new TransientLifetime("FilterTraffic"))
      {
        var object2Bytes = parent.GetEntity(NullExecutionController.Instance, lifetime);

        var list = new ChunkList<TypeStatistics>(4);

        foreach (var typeStatistics in object2Bytes.Groups)
        {
          var runtimeType = myMetadataService.GetRuntimeType(typeStatistics.TypeId);

          // Arrays never match, so they are kept only when myEqual is false.
          if (runtimeType.Kind == TypeKind.Array)
          {
            if (!myEqual)
              list.Add(typeStatistics);
            continue;
          }

          bool any;
          IRuntimeRegularType regularType;
          // Types that are not regular, and regular ones whose declaration lists none of the
          // names, get any false; with names ["System.IDisposable"], a class declaring IDisposable
          // gets any true.
          any = runtimeType.IsRegular(out regularType) && regularType.Declaration.Interfaces.Select(iface => iface.GetFullyQualifiedName()).Any(p => myInterfaceNames.BinarySearch(p) >= 0);
          // Same as myEqual == any.
          if (!(myEqual ^ any))
            list.Add(typeStatistics);
        }

        return new TypeAggregate(list);
      }
    }
  }
}
