using JetBrains.MelbeTra.Daemon.SolutionAnalysis.UI;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.Util;

namespace JetBrains.PsiFeatures.UIInteractive.SolutionAnalysis.View.ErrorsView.New
{
  /// <summary>
  /// Keeps the updates the tree is asked for until it takes them, merged into one: everything once anything asks for
  /// everything, else the files asked for. A change of what the context shows asks for everything.
  /// </summary>
  internal class UpdateRequestStore
  {
    private UpdateRequest myPending;

    public UpdateRequestStore(MutableErrorsTreePresenterContext context)
    {
      context.Changed.Advise(Lifetime.Eternal, () => Add(new UpdateRequest(true)));
    }

    public void Add(UpdateRequest request)
    {
      lock (this)
      {
        if (myPending == null || request.ShouldUpdateAll)
          myPending = request.ShouldUpdateAll ? request : new UpdateRequest(new JetHashSet<SourceFilePtr>(request.Files));
        else if (!myPending.ShouldUpdateAll)
          myPending.Files.UnionWith(request.Files);
      }
    }

    /// <summary>The updates asked for since the last time, or null when none.</summary>
    public UpdateRequest Take()
    {
      lock (this)
      {
        var pending = myPending;
        myPending = null;
        return pending;
      }
    }
  }
}
