// Stand-in for the parser generator's arguments: the grammar file and the folder for the generated parser.
namespace JetBrains.MelbeTra.PsiGen.Generator
{
  public class CommandLineArgs
  {
    public string GrammarFile { get; set; }
    public string ImplementationPath { get; set; }
  }
}
