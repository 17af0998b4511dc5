/*
 * Collapses every outermost angle-bracket group in a C++ name to "<…>" and detects names that
 * contain a bare "<lambda>" group. GetAllGenericSegments pairs brackets with a stack,
 * GetOuterGenericSegments drops any pair nested inside another, and Generalize copies the text
 * between the pairs that remain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;

namespace JetBrains.MelbeTra.Feature.Services.Cpp.DkmDebugger.Services
{
  public static class CppTemplateNameGeneralizer
  {
    [NotNull]
    public static string Generalize([NotNull] string name)
    {
      StringBuilder builder = new StringBuilder();

      var lastUnprocessedChar = 0;
      foreach (var genericSegment in GetOuterGenericSegments(name))
      {
        // For "a<b<c>>::f<int>" the outer pairs are (1,6) and (10,14), giving "a<…>::f<…>".
        builder.Append(name.Substring(lastUnprocessedChar, genericSegment.Item1 - lastUnprocessedChar));
        builder.Append("<…>");
        lastUnprocessedChar = genericSegment.Item2 + 1;
      }

      builder.Append(name.Substring(lastUnprocessedChar));

      return builder.ToString();
    }

    public static bool IsLambdaGeneralized([NotNull] string name)
    {
      // True when a pair spans exactly "<lambda>" and either starts the name or follows a space or
      // colon, as in "f::<lambda>".
      return GetOuterGenericSegments(name).Where(segment => name.Substring(segment.Item1, segment.Item2 - segment.Item1 + 1) == "<lambda>")
        .Select((segment) => segment.Item1 > 0 ? name[segment.Item1 - 1] : ' ').Any((prevChar) => prevChar == ' ' || prevChar == ':');
    }

    [NotNull]
    private static IEnumerable<Tuple<int,int>> GetOuterGenericSegments([NotNull] string name)
    {
      var result = new List<Tuple<int,int>>();
      Tuple<int,int> lastBlock = null;
      // Pairs arrive in closing order with inner ones first; walking them in reverse, a pair that
      // starts after the kept pair lies inside it and is skipped.
      foreach (var segment in GetAllGenericSegments(name).Reverse())
      {
        if (lastBlock != null)
        {
          if (lastBlock.Item1 < segment.Item1)
            continue;
          result.Add(lastBlock);
        }

        lastBlock = segment;
      }
      if (lastBlock != null)
        result.Add(lastBlock);

      result.Reverse();
      return result;
    }

    [NotNull]
    private static IEnumerable<Tuple<int,int>> GetAllGenericSegments([NotNull] string name)
    {
      var opened = new Stack<int>();

      for (var pos = 0; pos < name.Length; pos++)
      {
        switch (name[pos])
        {
          case '<':
            opened.Push(pos);
            break;
          case '>':
            if (opened.Count > 0)
              yield return Tuple.Create(opened.Pop(), pos);
            break;
          // A quote or backtick clears all open brackets, so a '<' before it never pairs with a
          // later '>'.
          case '\'':
          case '`':
            opened.Clear();
            break;
        }
      }
    }
  }
}
