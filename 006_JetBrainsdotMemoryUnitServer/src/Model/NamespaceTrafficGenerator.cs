/*
 * Filters a type aggregate to the types whose namespace matches, or does not match, any of a set
 * of namespace patterns, each given as a list of parts. A pattern with no '*' in its parts is a
 * prefix match on the type's namespace parts. A pattern with '*' in any part is joined and matched
 * as a wildcard against the type's joined namespace. Matches compares the combined result with
 * myLike, and FilterTraffic applies it to every group of the parent aggregate.
 */
#region Usings

using System;
using System.Collections.Generic;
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

#endregion

namespace JetBrains.dotMemoryUnit.Server.Model
{
  [UsedImplicitly]
  public class NamespaceTrafficGenerator : ITrafficTypeGenerator
  {
    private readonly bool myLike;
    /// <summary>
    /// Each inner collection is one namespace split into its parts.
    /// </summary>
    [NotNull] private readonly IReadOnlyCollection<IReadOnlyCollection<string>> myNamespaces;
    [NotNull] private readonly IMetadataService myMetadataService;

    public NamespaceTrafficGenerator(bool like, [NotNull] IReadOnlyCollection<IReadOnlyCollection<string>> namespaces, [NotNull] IMetadataService metadataService)
    {
      myLike = like;
      myNamespaces = namespaces ?? throw new ArgumentNullException(nameof(namespaces));
      myMetadataService = metadataService ?? throw new ArgumentNullException(nameof(metadataService));
    }

    public TypeAggregate FilterTraffic([NotNull] IEntityReference<TypeAggregate> parent, [NotNull] IExecutionController executionController)
    {
      using (executionController.StartProgress(3))
      using (var lifetime = new TransientLifetime("FilterTraffic"))
      {
        // Loading the parent and filtering the groups each get one sub-operation of the progress.
        var entity = parent.GetEntity(executionController.CreateSubOperation(1), lifetime);

        var subOp = executionController.CreateSubOperation(1);
        using (subOp.StartProgress(entity.Groups.Count))
        {
          var chunkList = entity.Groups.Where(p => Matches(p.TypeId, myMetadataService)).ToChunkList();
          return new TypeAggregate(chunkList);
        }
      }
    }

    private bool Matches(TypeId typeId, IMetadataService metadataService)
    {
      // With an empty pattern set Any is false, so like keeps nothing and not-like keeps every
      // type.
      return myLike == myNamespaces.Any(@namespace =>
        !@namespace.Any(p => p.Contains("*"))
          ? IsMatched(@namespace, typeId, metadataService)
          : IsWildcardMatched(@namespace, typeId, metadataService));
    }

    private static bool IsWildcardMatched(IReadOnlyCollection<string> @namespace, TypeId objectTypeId,
      IMetadataService metadataService)
    {
      var objectNamespaces = metadataService.GetRuntimeType(objectTypeId).GetRelevantDeclaration().Namespace.JoinNamespace();
      var wildcard = new Wildcard(@namespace.JoinNamespace(), true);
      return wildcard.IsMatch(objectNamespaces);
    }

    private static bool IsMatched(IReadOnlyCollection<string> @namespace, TypeId objectTypeId,
      IMetadataService metadataService)
    {
      var arrObjectParts = metadataService.GetRuntimeType(objectTypeId).GetRelevantDeclaration().Namespace.Parts;
      // A type namespace with fewer parts than the pattern cannot have it as a prefix.
      if (arrObjectParts.Length < @namespace.Count)
        return false;

      var enumeratorObjects = arrObjectParts.GetEnumerator();
      var enumeratorNamespaces = @namespace.GetEnumerator();

      // Walks the pattern parts alongside the type's parts: ["System","Collections"] matches a
      // type in System.Collections.Generic but not one in System.IO, and an empty pattern matches
      // every type.
      while (enumeratorNamespaces.MoveNext())
      {
        if (!enumeratorObjects.MoveNext())
          return false;
        // A single differing part at any position rejects the pattern.
        if (!Equals(enumeratorObjects.Current, enumeratorNamespaces.Current))
          return false;
      }

      return true;
    }

  }
}
