// Stand-in for the unit test framework's output of a test's run: its message and the exceptions it threw.
using System.Collections.Generic;
namespace JetBrains.MelbeTra.UnitTestFramework.Session
{
  public sealed class UnitTestResultData
  {
    public UnitTestResultData(string message, IEnumerable<string> exceptions = null, string output = null)
    {
      Message = message;
      Exceptions = new List<string>(exceptions ?? new string[0]);
      Output = output;
    }

    public string Message { get; }
    public IReadOnlyList<string> Exceptions { get; }
    public string Output { get; }

    /// <summary>The number of pieces of the exceptions' text: one an exception.</summary>
    public int ExceptionChunks => Exceptions.Count;

    public string GetExceptionChunk(int index) => Exceptions[index];
  }
}
