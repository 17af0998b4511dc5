// Stand-in for the parser generator (not in this repository, not rebuilt): it checks the grammar file, makes the output folder and says through the warnings writer that no parser was generated.
using System.IO;

namespace JetBrains.MelbeTra.PsiGen.Generator
{
  public static class Program
  {
    public static TextWriter ErrorWriter { get; set; }
    public static TextWriter WarningsWriter { get; set; }
    public static CommandLineArgs CommandLineArgs { get; set; }

    public static bool Execute()
    {
      if (!File.Exists(CommandLineArgs.GrammarFile))
      {
        ErrorWriter.WriteLine("Grammar file not found: " + CommandLineArgs.GrammarFile);
        return false;
      }
      Directory.CreateDirectory(CommandLineArgs.ImplementationPath);
      WarningsWriter.WriteLine("The parser generator is a stand-in: no parser was generated from " + CommandLineArgs.GrammarFile);
      return true;
    }
  }
}
