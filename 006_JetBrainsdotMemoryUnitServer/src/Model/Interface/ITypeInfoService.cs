/*
 * Builds a TypeInfo for a TypeId, using a required, non-null function that maps type ids to int
 * indexes.
 */
using System;
using JetBrains.Annotations;
using JetBrains.dotMemory.Dal.Interface.Metadata;
using JetBrains.dotMemoryUnit.ByTypeGrouping;

namespace JetBrains.dotMemoryUnit.Server.Model.Interface
{
  internal interface ITypeInfoService
  {
    TypeInfo GetTypeInfo(TypeId typeId, [NotNull] Func<TypeId, int> typeIndexFunc);
  }
}
