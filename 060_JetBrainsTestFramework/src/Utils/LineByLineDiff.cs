using System.Collections.Generic;
using JetBrains.TestFramework.Utils;

namespace JetBrains.Util.Text
{
  /// <summary>
  /// Line-by-line difference of two texts (the shortest edit script, found by halving at middle snakes), as the
  /// changed segments in their order: each deletes deletedA lines of the first text at StartA and inserts insertedB
  /// lines of the second text at StartB. Equal texts give no segments.
  /// </summary>
  public static class LineByLineDiff
  {
    public struct Item
    {
      public int StartA;
      public int StartB;
      public int deletedA;
      public int insertedB;
    }

    /// <summary>Lines are compared whole (isChunked is not supported: the texts are split at line ends);
    /// ignoreSpace compares them with their whitespace removed, ignoreCase without regard to case.</summary>
    public static Item[] DiffText(string textA, string textB, bool isChunked, bool ignoreSpace, bool ignoreCase)
    {
      var codes = new Dictionary<string, int>();
      var a = new DiffData(HashLines(textA, codes, ignoreSpace, ignoreCase));
      var b = new DiffData(HashLines(textB, codes, ignoreSpace, ignoreCase));
      var size = 4 * (a.Length + b.Length + 2);
      var down = new int[size];
      var up = new int[size];
      Lcs(a, 0, a.Length, b, 0, b.Length, down, up);
      return CreateItems(a, b);
    }

    private static int[] HashLines(string text, Dictionary<string, int> codes, bool ignoreSpace, bool ignoreCase)
    {
      var lines = StringUtil.SplitByNewLine(text);
      var result = new int[lines.Length];
      for (var i = 0; i < lines.Length; i++)
      {
        var line = lines[i];
        if (ignoreSpace)
          line = System.Text.RegularExpressions.Regex.Replace(line, @"\s+", "");
        if (ignoreCase)
          line = line.ToLowerInvariant();
        if (!codes.TryGetValue(line, out var code))
          codes[line] = code = codes.Count;
        result[i] = code;
      }
      return result;
    }

    /// <summary>Marks the lines of both ranges that are not in their longest common subsequence.</summary>
    private static void Lcs(DiffData a, int lowerA, int upperA, DiffData b, int lowerB, int upperB, int[] down, int[] up)
    {
      while (lowerA < upperA && lowerB < upperB && a.data[lowerA] == b.data[lowerB])
      {
        lowerA++;
        lowerB++;
      }
      while (lowerA < upperA && lowerB < upperB && a.data[upperA - 1] == b.data[upperB - 1])
      {
        upperA--;
        upperB--;
      }
      if (lowerA == upperA)
      {
        while (lowerB < upperB)
          b.modified[lowerB++] = true;
      }
      else if (lowerB == upperB)
      {
        while (lowerA < upperA)
          a.modified[lowerA++] = true;
      }
      else
      {
        MiddleSnake(a, lowerA, upperA, b, lowerB, upperB, down, up, out var x, out var y);
        Lcs(a, lowerA, x, b, lowerB, y, down, up);
        Lcs(a, x, upperA, b, y, upperB, down, up);
      }
    }

    /// <summary>A point of a shortest edit path of the ranges, found where the paths searched from both ends meet.
    /// The arrays are indexed by diagonal (x - y) plus an offset; down holds the furthest x reached from the start,
    /// up the least x reached from the end.</summary>
    private static void MiddleSnake(DiffData a, int lowerA, int upperA, DiffData b, int lowerB, int upperB, int[] down, int[] up,
      out int resultX, out int resultY)
    {
      var n = upperA - lowerA;
      var m = upperB - lowerB;
      var delta = n - m;
      var odd = (delta & 1) != 0;
      var offset = 2 * (n + m + 2);
      down[offset + 1] = 0;
      up[offset + delta - 1] = n;
      var maxD = (n + m + 1) / 2;
      for (var d = 0; d <= maxD; d++)
      {
        for (var k = -d; k <= d; k += 2)
        {
          int x;
          if (k == -d || (k != d && down[offset + k - 1] < down[offset + k + 1]))
            x = down[offset + k + 1];
          else
            x = down[offset + k - 1] + 1;
          var y = x - k;
          while (x < n && y < m && a.data[lowerA + x] == b.data[lowerB + y])
          {
            x++;
            y++;
          }
          down[offset + k] = x;
          if (odd && k >= delta - (d - 1) && k <= delta + (d - 1) && x >= up[offset + k])
          {
            resultX = lowerA + x;
            resultY = lowerB + y;
            return;
          }
        }
        for (var k = -d; k <= d; k += 2)
        {
          var kr = k + delta;
          int x;
          if (k == d || (k != -d && up[offset + kr - 1] < up[offset + kr + 1]))
            x = up[offset + kr - 1];
          else
            x = up[offset + kr + 1] - 1;
          var y = x - kr;
          while (x > 0 && y > 0 && a.data[lowerA + x - 1] == b.data[lowerB + y - 1])
          {
            x--;
            y--;
          }
          up[offset + kr] = x;
          if (!odd && kr >= -d && kr <= d && x <= down[offset + kr])
          {
            resultX = lowerA + x;
            resultY = lowerB + y;
            return;
          }
        }
      }
      throw new System.InvalidOperationException("No middle snake.");
    }

    private static Item[] CreateItems(DiffData a, DiffData b)
    {
      var items = new List<Item>();
      int lineA = 0, lineB = 0;
      while (lineA < a.Length || lineB < b.Length)
      {
        if (lineA < a.Length && !a.modified[lineA] && lineB < b.Length && !b.modified[lineB])
        {
          lineA++;
          lineB++;
          continue;
        }
        int startA = lineA, startB = lineB;
        while (lineA < a.Length && (lineB >= b.Length || a.modified[lineA]))
          lineA++;
        while (lineB < b.Length && (lineA >= a.Length || b.modified[lineB]))
          lineB++;
        if (startA < lineA || startB < lineB)
          items.Add(new Item {StartA = startA, StartB = startB, deletedA = lineA - startA, insertedB = lineB - startB});
      }
      return items.ToArray();
    }
  }
}
