// Stand-in for the platform's message boxes on a system without windows: the box is written to standard error, its
// caption first.

namespace JetBrains.Util
{
  public static class MessageBox
  {
    public static void ShowError(string text, string caption) => System.Console.Error.WriteLine(caption + ": " + text);
  }
}
