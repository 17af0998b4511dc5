/*
 * Ties a named bracket to a manager for its whole lifetime: construction registers the instance
 * with the manager, and Dispose hands the same instance back to that manager's DisposeBracket.
 */
using System;

#pragma warning disable 67
namespace JetBrains.PsiFeatures.UIInteractive.Core.LocalHistory.Providers.Brackets
{
  public class LocalHistoryBracket : IDisposable
  {
    private readonly ILocalHistoryBracketManager myBracketManager;

    /// <summary>
    /// Internal, so only code in this assembly can open a bracket.
    /// </summary>
    internal LocalHistoryBracket(string bracketName, ILocalHistoryBracketManager localHistoryBracketManager)
    {
      Name = bracketName;
      myBracketManager = localHistoryBracketManager;
      myBracketManager.RegisterBracket(this);
    }

    public void Dispose()
    {
      myBracketManager.DisposeBracket(this);
    }

    public string Name { get; private set; }
  }
}
