// Stand-in for the product's pointer to a source file of the code model; Fake points to none; two pointers to one file are equal.
namespace JetBrains.MelbeTra.Psi.Pointers
{
  public struct SourceFilePtr
  {
    public static readonly SourceFilePtr Fake = new SourceFilePtr();

    public SourceFilePtr(JetBrains.MelbeTra.Psi.IPsiSourceFile file)
    {
      File = file;
    }

    /// <summary>The file pointed to; null for the fake pointer or a file that no longer stands.</summary>
    public JetBrains.MelbeTra.Psi.IPsiSourceFile File { get; }
  }
}
