// Stand-in for the product's test whether a field is a field that holds a value (not a constant): false only for a
// constant of compiled code, the one kind of field the language engine here tells apart.
namespace JetBrains.MelbeTra.Psi
{
  public static class FieldKindEx
  {
    extension(IField member)
    {
      public bool IsField => !((member as CompiledTypeElements.Field)?.IsConstant ?? false);
    }
  }
}
