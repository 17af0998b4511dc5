// Stand-in for the language engine's base of a bulb menu's action (an engine, not rebuilt): run as a transaction of the
// code model whose result then runs in the text control.
using System;
using JetBrains.Application.Progress;
using JetBrains.ProjectModel;
using JetBrains.TextControl;

namespace JetBrains.MelbeTra.Feature.Services.Bulbs
{
  public abstract class BulbActionBase : IBulbAction
  {
    public abstract string Text { get; }

    /// <summary>Changes the code model; the action to run in the text control afterwards, or null.</summary>
    protected abstract Action<ITextControl> ExecutePsiTransaction(ISolution solution, IProgressIndicator progress);

    public void Execute(ISolution solution, ITextControl textControl) =>
      ExecutePsiTransaction(solution, NullProgressIndicator.Create())?.Invoke(textControl);
  }
}
