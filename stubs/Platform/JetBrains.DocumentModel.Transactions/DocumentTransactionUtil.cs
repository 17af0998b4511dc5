// Stand-in for the platform's helpers of transactions on documents.
using System;
using JetBrains.Util;

namespace JetBrains.DocumentModel.Transactions
{
  public static class DocumentTransactionUtil
  {
    /// <summary>The range of the new text that differs from the old text: what is left once the longest common start
    /// and then the longest common end (not overlapping the start) are cut off.</summary>
    public static TextRange GetRootRange(string newText, string oldText)
    {
      var shorter = Math.Min(newText.Length, oldText.Length);
      var start = 0;
      while (start < shorter && newText[start] == oldText[start])
        start++;
      var end = 0;
      while (end < shorter - start && newText[newText.Length - 1 - end] == oldText[oldText.Length - 1 - end])
        end++;
      return new TextRange(start, newText.Length - end);
    }
  }
}
