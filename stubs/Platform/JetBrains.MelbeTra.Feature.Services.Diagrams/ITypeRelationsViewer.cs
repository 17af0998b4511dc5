// Stand-in for the platform's contract of a viewer of types' relations (a diagram), which a feature provides to the
// others (nothing asks it for more here).
namespace JetBrains.MelbeTra.Feature.Services.Diagrams
{
  public interface ITypeRelationsViewer
  {
  }
}
