/*
 * Named values built on EnumPattern that tell apart kinds of type declaration for diagram nodes:
 * abstract, plain, sealed and static classes, and interfaces. Each kind is one shared static
 * instance.
 */
using JetBrains.Annotations;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Features.Diagramming.Types.TypeDiagrams.Graph
{
  public class DeclaredElementNodeType : EnumPattern
  {
    public DeclaredElementNodeType([NotNull] string name) : base(name) {}

    public static DeclaredElementNodeType AbstractClass = new DeclaredElementNodeType("AbsractClass");
    public static DeclaredElementNodeType Class = new DeclaredElementNodeType("Class");
    public static DeclaredElementNodeType SealedClass = new DeclaredElementNodeType("SealedClass");
    public static DeclaredElementNodeType Interface = new DeclaredElementNodeType("Interface");
    public static DeclaredElementNodeType StaticClass = new DeclaredElementNodeType("StaticClass");
  }
}
