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

    /// <summary>The change narrowed to the span where its new text differs from the old text of the range it
    /// replaces.</summary>
    public static DocumentChange GetOptimizedChange(DocumentChange change, string oldText)
    {
      var replaced = oldText.Substring(change.StartOffset, change.OldLength);
      var newText = change.NewText ?? "";
      var differing = GetRootRange(newText, replaced);
      var oldLength = replaced.Length - (newText.Length - differing.Length);
      return new DocumentChange(change.Document, change.StartOffset + differing.StartOffset, oldLength,
        newText.Substring(differing.StartOffset, differing.Length), change.OldModificationStamp, change.ModificationSide);
    }
  }
}
