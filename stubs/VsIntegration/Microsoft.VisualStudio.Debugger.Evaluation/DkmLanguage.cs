// Stand-in for Visual Studio's debugger engine's language of the code debugged.
namespace Microsoft.VisualStudio.Debugger.Evaluation
{
  public class DkmLanguage
  {
    private DkmLanguage(string name, DkmCompilerId id)
    {
      Name = name;
      Id = id;
    }

    public static DkmLanguage Create(string name, DkmCompilerId id) => new DkmLanguage(name, id);

    public string Name { get; }
    public DkmCompilerId Id { get; }
  }
}
