// Stand-in for the memory profiler's type as declared in metadata: regular, a generic parameter, or an array.
namespace JetBrains.dotMemory.Model.Interface.Metadata
{
  public interface IDeclaredType : IEitherType
  {
    bool IsRegular(out IDeclaredRegularType regularType);

    bool IsGeneric(out IDeclaredGenericType genericType);

    bool IsArray(out IDeclaredArrayType arrayType);
  }
}
