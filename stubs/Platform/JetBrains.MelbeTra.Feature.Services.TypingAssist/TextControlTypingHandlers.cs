// Stand-in for the typing assists' handlers of text controls' typing (an engine, not rebuilt), which typing assists are
// handed.
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.TypingAssist
{
  [SolutionComponent]
  public class TextControlTypingHandlers
  {
  }
}
