// Stand-in for the language engine's kinds of symbols that a filter of code completion's CLR symbols takes (an engine,
// not rebuilt).
namespace JetBrains.MelbeTra.Features.Intellisense.CodeCompletion.Filters.Clr
{
  public enum ElementKind
  {
    NoMatter,
    NamespaceKind,
    InterfaceKind,
    StructKind,
    ClassKind,
    DelegateKind,
    FieldKind,
    PropertyKind,
    MethodKind,
    EventKind
  }
}
