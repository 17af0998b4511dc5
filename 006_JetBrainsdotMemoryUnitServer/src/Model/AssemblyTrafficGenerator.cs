/*
 * Filters a type aggregate down to the types whose declaring module name is, or is not, in a given
 * set of assembly names. FilterTraffic loads the parent aggregate and splits the names into exact
 * names and '*' wildcard patterns. It then looks up each type's module through the metadata
 * service, keeps or drops that type's statistics by the result, and returns a new aggregate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Common.Util;
using JetBrains.dotMemory.Core;
using JetBrains.dotMemory.Model.Interface;
using JetBrains.dotMemory.Model.Interface.Metadata;
using JetBrains.dotMemoryUnit.Server.Model.Interface;
using JetBrains.Util;
using JetBrains.Util.DataStructures;

namespace JetBrains.dotMemoryUnit.Server.Model
{
  [UsedImplicitly]
  public class AssemblyTrafficGenerator : ITrafficTypeGenerator
  {
    /// <summary>
    /// True keeps types whose module matches a name; false keeps every other type.
    /// </summary>
    private readonly bool myLike;
    [NotNull] private readonly IReadOnlyCollection<string> myAssemblyNames;
    [NotNull] private readonly IMetadataService myMetadataService;

    public AssemblyTrafficGenerator(bool like, [NotNull] IReadOnlyCollection<string> assemblyNames, [NotNull] IMetadataService metadataService)
    {
      myLike = like;
      myAssemblyNames = assemblyNames ?? throw new ArgumentNullException(nameof(assemblyNames));
      myMetadataService = metadataService ?? throw new ArgumentNullException(nameof(metadataService));
    }

    public TypeAggregate FilterTraffic([NotNull] IEntityReference<TypeAggregate> parent, [NotNull] IExecutionController executionController)
    {
      using (var lifetime = new TransientLifetime("FilterTraffic"))
      {
        // The parent is loaded with NullExecutionController, so the controller passed in gets no
        // progress from this step.
        var object2Bytes = parent.GetEntity(NullExecutionController.Instance, lifetime);

        // Exact names are sorted so the BinarySearch below can look module names up; names
        // containing '*' go to the wildcard list instead.
        var notPatternArray = myAssemblyNames.Where(p => !p.Contains("*")).ToArray().Sort();
        var patternArray = myAssemblyNames.Where(p => p.Contains("*")).ToArray();

        var list = new ChunkList<TypeStatistics>(4);
        foreach (var typeStatistics in object2Bytes.Groups)
        {
          var module = myMetadataService.GetRuntimeType(typeStatistics.TypeId).GetRelevantDeclaration().Module;
          var any = false;
          // A module with a null or whitespace name never matches, so such types are kept only
          // when myLike is false.
          if (!StringUtil.IsNullOrWhitespace(module.Name))
          {
            any = notPatternArray.BinarySearch(module.Name) >= 0;
            if (!any)
            {
              any = patternArray.Any(pattern => IsWildcardMatched(pattern, module.Name));
            }
          }

          // Keeps the type only when myLike equals any: with myLike false and a matching module,
          // false ^ true is true and the type is skipped.
          if (myLike ^ any) continue;

          list.Add(typeStatistics);
        }

        return new TypeAggregate(list);
      }
    }

    private static bool IsWildcardMatched(string pattern, string objectAssembly)
    {
      var wildcard = new Wildcard(pattern, false);

      return wildcard.IsMatch(objectAssembly);
    }
  }
}
