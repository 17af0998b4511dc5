// Stand-in for the regular expressions feature's session of a pattern's editor outside any solution.
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;

namespace JetBrains.MelbeTra.Features.RegExp.Editor.Sessions
{
  public class RegExpEditorSessionStandalone : RegExpEditorSession
  {
    public RegExpEditorSessionStandalone(Lifetime lifetime, IShellLocks locks) : base(lifetime)
    {
    }
  }
}
