// Stand-in for the memory profiler's declared array type.
namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public interface IDeclaredArrayType : IDeclaredType
  {
    IDeclaredType DeclaredElementType { get; }

    int Rank { get; }
  }
}
