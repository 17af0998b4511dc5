// Stand-in for the memory profiler's metadata of a snapshot: its runtime types by id.
using JetBrains.dotMemory.Dal.Interface.Metadata;

namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public interface IMetadataService
  {
    IRuntimeType GetRuntimeType(TypeId typeId);
  }
}
