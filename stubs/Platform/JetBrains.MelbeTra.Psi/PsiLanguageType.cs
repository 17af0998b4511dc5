// Stand-in for the language engine's type of a language of the code model (an engine, not rebuilt): its name, the name
// the user sees, and the language it is a dialect of.
namespace JetBrains.MelbeTra.Psi
{
  public class PsiLanguageType
  {
    public PsiLanguageType(string name, string presentableName, PsiLanguageType baseLanguage = null)
    {
      Name = name;
      PresentableName = presentableName;
      BaseLanguage = baseLanguage;
    }

    /// <summary>The language of what has none that the engine knows.</summary>
    public static readonly PsiLanguageType Unknown = new PsiLanguageType("UNKNOWN", "Unknown");

    public string Name { get; }

    public string PresentableName { get; }

    public PsiLanguageType BaseLanguage { get; }

    /// <summary>Whether this is the language or a dialect of it.</summary>
    public bool IsLanguage(PsiLanguageType language)
    {
      for (var type = this; type != null; type = type.BaseLanguage)
        if (type == language)
          return true;
      return false;
    }

    public override string ToString() => Name;
  }
}
