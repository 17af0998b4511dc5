// Stand-in for the language engine's provider of the bulb action that detects the formatting settings (an engine, not
// rebuilt; the interactive UI gives it).
using JetBrains.MelbeTra.Feature.Services.Bulbs;
using JetBrains.MelbeTra.Feature.Services.ContextActions;

namespace JetBrains.MelbeTra.Intentions.Formatting
{
  public interface IAutoDetectFormatActionProvider
  {
    IBulbAction CreateBulbAction(LanguageIndependentContextActionDataProvider dataProvider);
  }
}
