// Stand-in for the live templates engine's constant parameter of a macro (an engine, not rebuilt).
namespace JetBrains.MelbeTra.Feature.Services.LiveTemplates.Macros
{
  public class ConstantMacroParameter
  {
    public ConstantMacroParameter(string value) => Value = value;

    public string Value { get; }
  }
}
