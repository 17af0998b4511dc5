// Stand-in for the platform's list of results that navigation goes through (next and previous result): the action that
// goes to the next or previous result, null when there is none.
using System;
using JetBrains.Application.DataContext;
using JetBrains.Application.UI.Actions;
using JetBrains.Lifetimes;

namespace JetBrains.Application.ResultList
{
  public interface IResultListHandler
  {
    Action GoToNextLocation(Lifetime lifetimeExec, IDataContext context, ActionPresentation presentation);

    Action GoToPrevLocation(Lifetime lifetimeExec, IDataContext context, ActionPresentation presentation);
  }
}
