// Stand-in for the memory profiler's runtime array type.
namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public interface IRuntimeArrayType : IRuntimeType
  {
    int Rank { get; }

    IRuntimeType RuntimeElementType { get; }
  }
}
