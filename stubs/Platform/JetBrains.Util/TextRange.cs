// Stand-in for the platform's range of offsets in a text.
using System;

namespace JetBrains.Util
{
  /// <summary>The offsets from StartOffset up to, not including, EndOffset.</summary>
  public readonly struct TextRange : IEquatable<TextRange>
  {
    public TextRange(int startOffset, int endOffset)
    {
      StartOffset = startOffset;
      EndOffset = endOffset;
    }

    /// <summary>The empty range at the offset (at 0: the empty range at the start).</summary>
    public TextRange(int offset) : this(offset, offset)
    {
    }

    /// <summary>Whether the range is not the invalid one: it starts at an offset and ends not before it.</summary>
    public bool IsValid => StartOffset >= 0 && StartOffset <= EndOffset;

    public int StartOffset { get; }

    public int EndOffset { get; }

    public int Length => EndOffset - StartOffset;

    /// <summary>No range: the offsets of a thing that has none.</summary>
    public static readonly TextRange InvalidRange = new TextRange(-1, -1);

    public static TextRange FromLength(int startOffset, int length) => new TextRange(startOffset, startOffset + length);

    public bool Equals(TextRange other) => StartOffset == other.StartOffset && EndOffset == other.EndOffset;

    public override bool Equals(object obj) => obj is TextRange other && Equals(other);

    public override int GetHashCode() => StartOffset * 397 ^ EndOffset;

    public override string ToString() => "(" + StartOffset + " - " + EndOffset + ")";

  /// <summary>The range with its end moved right by the count (left, for a negative count).</summary>
  public TextRange ExtendRight(int count) => new TextRange(StartOffset, EndOffset + count);

  /// <summary>The range without its first count offsets.</summary>
  public TextRange TrimLeft(int count) => new TextRange(StartOffset + count, EndOffset);

  /// <summary>The range without its last count offsets.</summary>
  public TextRange TrimRight(int count) => new TextRange(StartOffset, EndOffset - count);

  /// <summary>Whether the offset is in the range (from its start up to, not including, its end).</summary>
  public bool Contains(int offset) => StartOffset <= offset && offset < EndOffset;

  /// <summary>Whether the two share at least one character.</summary>
  public bool StrictIntersects(TextRange other) => StartOffset < other.EndOffset && other.StartOffset < EndOffset;

  /// <summary>The range from its start to the offset.</summary>
  public TextRange SetEndTo(int endOffset) => new TextRange(StartOffset, endOffset);

  /// <summary>Whether the ranges share an offset or one ends where the other starts.</summary>
  public bool IntersectsOrContacts(TextRange other) => StartOffset <= other.EndOffset && other.StartOffset <= EndOffset;

  /// <summary>A range from 0 of the length.</summary>
  public static TextRange FromLength(int length) => new TextRange(0, length);

  /// <summary>Whether the range lies within the other.</summary>
  public bool ContainedIn(ref TextRange other) => other.StartOffset <= StartOffset && EndOffset <= other.EndOffset;

  public bool ContainedIn(TextRange other) => ContainedIn(ref other);

  public TextRange Intersect(TextRange other) => Intersect(ref other);

  /// <summary>The part that the ranges share (an empty range at the later start when they share none).</summary>
  public TextRange Intersect(ref TextRange other)
  {
    var start = System.Math.Max(StartOffset, other.StartOffset);
    return new TextRange(start, System.Math.Max(start, System.Math.Min(EndOffset, other.EndOffset)));
  }
  }
}
