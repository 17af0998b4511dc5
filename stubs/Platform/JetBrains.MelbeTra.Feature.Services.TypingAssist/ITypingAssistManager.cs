// Stand-in for the typing assists' manager of the language engine (an engine, not rebuilt), which typing assists are
// handed.
namespace JetBrains.MelbeTra.Feature.Services.TypingAssist
{
  public interface ITypingAssistManager
  {
  }
}
