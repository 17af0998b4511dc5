// Stand-in for the platform's source of a text, read when needed.
using System;

namespace JetBrains.Util.dataStructures.Sources
{
  /// <summary>Equal texts are equal sources.</summary>
  public readonly struct StringSource : IEquatable<StringSource>
  {
    private readonly string myText;

    public StringSource(string text)
    {
      myText = text;
    }

    public static implicit operator StringSource(string text) => new StringSource(text);

    public bool Equals(StringSource other) => myText == other.myText;

    public override bool Equals(object obj) => obj is StringSource other && Equals(other);

    public override int GetHashCode() => myText?.GetHashCode() ?? 0;

    public override string ToString() => myText;

    /// <summary>The text itself.</summary>
    public string ToRuntimeString() => myText;
  }
}
