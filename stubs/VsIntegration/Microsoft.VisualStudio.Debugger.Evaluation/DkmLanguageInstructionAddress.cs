// Stand-in for Visual Studio's debugger engine's address of an instruction in a language: its method's name is the one
// the process knows for the address.
namespace Microsoft.VisualStudio.Debugger.Evaluation
{
  public class DkmLanguageInstructionAddress
  {
    private DkmLanguageInstructionAddress(DkmLanguage language, DkmInstructionAddress address)
    {
      Language = language;
      Address = address;
    }

    public static DkmLanguageInstructionAddress Create(DkmLanguage language, DkmInstructionAddress address) =>
      new DkmLanguageInstructionAddress(language, address);

    public DkmLanguage Language { get; }

    public DkmInstructionAddress Address { get; }

    /// <summary>The name of the method at the address; null when the process knows none there.</summary>
    public string GetMethodName(DkmVariableInfoFlags flags) =>
      Address.Process.MethodNames.TryGetValue(Address.CPUInstructionPart.InstructionPointer, out var name) ? name : null;
  }
}
