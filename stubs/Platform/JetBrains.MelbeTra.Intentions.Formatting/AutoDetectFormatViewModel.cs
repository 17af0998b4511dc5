// Stand-in for the language engine's view model of the dialog that shows the formatting settings detected in code (an
// engine, not rebuilt): the values detected, from the code or as given.
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Intentions.Formatting
{
  public class AutoDetectFormatViewModel : ConfigureFormatViewModel
  {
    public AutoDetectFormatViewModel(ISolution solution, IConfigureFormatContext context) : base(solution, context)
    {
    }

    public FormatterSettingValues DetectedValues { get; private set; }

    /// <summary>Detects the settings from the context's code (the engine's detection, not rebuilt: none found).</summary>
    public void AutoDetectFormat() => DetectedValues = new FormatterSettingValues();

    public void FillWithResults(FormatterSettingValues values) => DetectedValues = values;
  }
}
