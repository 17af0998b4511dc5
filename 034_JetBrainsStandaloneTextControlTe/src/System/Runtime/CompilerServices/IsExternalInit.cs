// The compiler's mark of init-only setters, which the records' properties use; .NET Framework 4.8 has none of its own.
namespace System.Runtime.CompilerServices
{
  internal static class IsExternalInit
  {
  }
}
