/*
 * Builds a part catalog restricted to a given set of runtime types. It reads metadata from each
 * assembly that declares one of the types, then applies a filter that keeps only catalog parts
 * whose runtime-form full name matches one of the types' FullName strings. Other parts of those
 * assemblies are dropped.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application.Catalogs;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Catalogs.Filtering;
using JetBrains.Lifetimes;
using JetBrains.Util.dataStructures.Sources;

namespace JetBrains.TestFramework.Components
{
  public static class PartCatalogsForTests
  {
    public static PartCatalog CreateWithMetadataReaderFromRuntimeTypes(Lifetime lifetime, [NotNull] params Type[] types)
    {
      return CreateWithMetadataReaderFromRuntimeTypes(lifetime, (IEnumerable<Type>) types);
    }

    public static PartCatalog CreateWithMetadataReaderFromRuntimeTypes(Lifetime lifetime, [NotNull] IEnumerable<Type> types)
    {
      // Type.FullName strings form the whitelist, matched later against
      // part.FullName.ToRuntimeString().
      var hashedNames = new HashSet<string>();
      // HashSet removes repeated assemblies when several types come from the same one.
      var assemblies = new HashSet<Assembly>();
      foreach (var type in types)
      {
        hashedNames.Add(type.FullName);
        assemblies.Add(type.Assembly);
      }

      var catalog = PartCatalogs.CreateWithMetadataReaderFromRuntimeAssemblies(lifetime, assemblies);
      return catalog.ApplyFilter(new CatalogFilterTypesByName(hashedNames));
    }

    private class CatalogFilterTypesByName : IPartCatalogFilter
    {
      private readonly HashSet<string> myHashNames;

      public CatalogFilterTypesByName([NotNull] HashSet<string> hashNames)
      {
        if (hashNames == null)
          throw new ArgumentNullException("hashNames");
        myHashNames = hashNames;
      }

      /// <summary>
      /// Uses the same name test as GetPartsCore, so single-part checks and bulk filtering agree.
      /// </summary>
      bool IPartCatalogFilter.IsPassing(PartCatalogType part)
      {
        return myHashNames.Contains(part.FullName.ToRuntimeString());
      }

      CollectionSource<PartCatalogType> IPartCatalogFilter.GetParts(CollectionSource<PartCatalogType> parts)
      {
        return GetPartsCore(parts).AsEnumCollectionSource();
      }

      /// <summary>
      /// Yields matches lazily, keeping the order of the incoming parts.
      /// </summary>
      private IEnumerable<PartCatalogType> GetPartsCore(CollectionSource<PartCatalogType> parts)
      {
        foreach (var part in parts)
        {
          if (myHashNames.Contains(part.FullName.ToRuntimeString()))
            yield return part;
        }
      }
    }
  }
}
