// Stand-in for the platform's StringBuilder helpers.
using System.Text;

namespace JetBrains.Util
{
  public static class StringBuilderEx
  {
    public static bool IsEmpty(this StringBuilder builder) => builder.Length == 0;

    /// <summary>Appends the formatted text and a line break.</summary>
    public static StringBuilder AppendLine(this StringBuilder builder, string format, params object[] args)
    {
      return builder.AppendFormat(format, args).AppendLine();
    }
  }
}
