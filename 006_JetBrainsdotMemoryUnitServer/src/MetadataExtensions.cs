/*
 * Reads the interface declarations of a runtime type from the metadata service. The first method
 * returns the declared interfaces of a regular type and an empty array for any other kind. The
 * second maps those interfaces to fully qualified names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemory.Model.Interface.Metadata;
using JetBrains.Util;

namespace JetBrains.dotMemoryUnit.Server
{
  public static class MetadataExtensions
  {
    [NotNull]
    public static IEnumerable<IDeclaredRegularType> GetDeclaredInterfaces([NotNull] this IMetadataService metadataService, TypeId typeId)
    {
      if (metadataService == null) throw new ArgumentNullException(nameof(metadataService));

      var runtimeType = metadataService.GetRuntimeType(typeId);

      // Non-regular types give an empty sequence, never null.
      var interfaces =
        runtimeType.IsRegular(out var runtimeRegularType)
          ? runtimeRegularType.Declaration.Interfaces
          : EmptyArray<IDeclaredRegularType>.Instance;

      return interfaces;
    }

    [NotNull]
    public static IEnumerable<string> GetDeclaredInterfaceNames([NotNull] this IMetadataService metadataService, TypeId typeId)
    {
      if (metadataService == null) throw new ArgumentNullException(nameof(metadataService));

      // Select is deferred, so names are built only when the result is enumerated.
      var interfaceNames = metadataService.GetDeclaredInterfaces(typeId)
        .Select(iface => iface.GetFullyQualifiedName());

      return interfaceNames;
    }
  }
}
