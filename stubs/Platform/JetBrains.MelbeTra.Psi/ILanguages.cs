// Stand-in for the language engine's registry of the languages it knows (the engine is not rebuilt).
namespace JetBrains.MelbeTra.Psi
{
  public interface ILanguages
  {
  }
}
