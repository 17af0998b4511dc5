// Stand-in for the language engine's base of a context action (an engine, not rebuilt): offered where it is available,
// run as a transaction of the code model whose result then runs in the text control.
using System;
using JetBrains.Application.Progress;
using JetBrains.MelbeTra.Feature.Services.Bulbs;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.ContextActions
{
  public abstract class ContextActionBase : IBulbAction
  {
    public abstract string Text { get; }

    public abstract bool IsAvailable(IUserDataHolder cache);

    /// <summary>Changes the code model; the action to run in the text control afterwards, or null.</summary>
    protected abstract Action<ITextControl> ExecutePsiTransaction(ISolution solution, IProgressIndicator progress);

    public void Execute(ISolution solution, ITextControl textControl) =>
      ExecutePsiTransaction(solution, NullProgressIndicator.Create())?.Invoke(textControl);
  }
}
