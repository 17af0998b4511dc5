// Stand-in for the product's presentation and kinds of the code model's types: a type's long name (its full name with
// its type arguments), its short name, its type element, and whether it is IEnumerable<T>.
using System.Linq;

namespace JetBrains.MelbeTra.Psi
{
  public static class TypePresentationEx
  {
    public static string GetLongPresentableName(this IType type, PsiLanguageType language) =>
      type is IArrayType array
        ? array.ElementType.GetLongPresentableName(language) + "[" + new string(',', array.Rank - 1) + "]"
        : type?.ToString();

    public static string GetPresentableName(this IType type, PsiLanguageType language)
    {
      var name = type.GetLongPresentableName(language) ?? string.Empty;
      var generic = name.IndexOf('<');
      var head = generic < 0 ? name : name.Substring(0, generic);
      return head.Substring(head.LastIndexOf('.') + 1) + (generic < 0 ? string.Empty : name.Substring(generic));
    }

    public static ITypeElement GetTypeElement(this IType type) => (type as IDeclaredType)?.GetTypeElement();

    public static bool IsGenericIEnumerable(this IType type) =>
      type is ClrType clrType && clrType.Name?.FullName == "System.Collections.Generic.IEnumerable`1";
  }
}
