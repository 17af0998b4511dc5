/*
 * Before a dotCover action runs, works out an identifier for the action's type and reports it to
 * the activity tracker. Types marked with NotTrackableAttribute are skipped. The identifier is the
 * ActionAttribute's ActionId when that is set, otherwise the type name with its suffix removed.
 * The work runs inside Logger.CatchIgnore, so an exception here is not meant to stop the action.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.dotCover.Interactive.Core.ActivityTracking.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Actions;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.Interactive.Presentation.ActivityTracking.Actions
{
  [ShellComponent]
  internal class ActivityTrackingActionInterceptor : IDotCoverActionInterceptor
  {
    private readonly IActivityTracker myActivityTracker;

    public ActivityTrackingActionInterceptor([NotNull] IActivityTracker activityTracker)
    {
      myActivityTracker = activityTracker ?? throw new ArgumentNullException(nameof(activityTracker));
    }

    public int Priority => 10;

    public void DoBeforeExecute(Type actionType)
    {
      Logger.CatchIgnore(() =>
      {
        // The inherit flag is true, so marking a base class also excludes its subclasses.
        if (actionType.GetCustomAttributes(typeof(NotTrackableAttribute), true).Any())
          return;

        string actionId;
        var attribute = actionType.GetCustomAttributes(typeof(ActionAttribute), false).FirstOrDefault() as ActionAttribute;
        
        // A missing or empty ActionId falls back to the type name.
        if (attribute == null || string.IsNullOrEmpty(attribute.ActionId))
        {
          var actionTypeName = actionType.Name;
          // Example: "RunTestsAction" gives "RunTests". A name like "FooActionHandler" does not
          // end with "Action", so it reaches the next branch and gives "Foo".
          if (actionTypeName.EndsWith(nameof(Action)))
          {
            actionId = actionTypeName.Substring(0, actionTypeName.Length - nameof(Action).Length);
          }
          else if (actionTypeName.EndsWith("ActionHandler"))
          {
            actionId = actionTypeName.Substring(0, actionTypeName.Length - "ActionHandler".Length);
          }
          else
          {
            actionId = actionTypeName;
          }
        }
        else
        {
          actionId = attribute.ActionId;
        }

        // No extra detail is sent with the identifier.
        myActivityTracker.TrackAction(actionId, String.Empty);
      });
    }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class NotTrackableAttribute : Attribute
  {
  }
}
