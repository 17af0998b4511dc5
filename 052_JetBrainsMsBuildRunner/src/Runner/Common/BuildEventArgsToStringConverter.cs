/*
 * Turns MSBuild build events into one-line "Key=value; ..." diagnostic strings. The public
 * GetPresentableString tests the event against a fixed list of event types, in order, and forwards
 * it to the private overload for the first match. Each overload formats the runtime type, sender
 * and message, plus the fields specific to that event kind. An event of any other type yields only
 * its full type name, and a null event yields a fixed marker string.
 */
using Microsoft.Build.Framework;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  public static class BuildEventArgsToStringConverter
  {
    public static string GetPresentableString(BuildEventArgs e)
    {
      // Overloads are chosen at compile time, so each cast is what sends the call to the specific
      // private overload instead of back into this method. A subclass of a listed type, such as
      // TaskCommandLineEventArgs under BuildMessageEventArgs, is formatted by the first listed
      // base type it matches.
      if (e is BuildFinishedEventArgs)
      {
        return GetPresentableString((BuildFinishedEventArgs) e);
      }
      if (e is BuildStartedEventArgs)
      {
        return GetPresentableString((BuildStartedEventArgs) e);
      }
      if (e is BuildErrorEventArgs)
      {
        return GetPresentableString((BuildErrorEventArgs) e);
      }
      if (e is ProjectFinishedEventArgs)
      {
        return GetPresentableString((ProjectFinishedEventArgs) e);
      }
      if (e is ProjectStartedEventArgs)
      {
        return GetPresentableString((ProjectStartedEventArgs) e);
      }
      if (e is BuildWarningEventArgs)
      {
        return GetPresentableString((BuildWarningEventArgs) e);
      }
      if (e is BuildMessageEventArgs)
      {
        return GetPresentableString((BuildMessageEventArgs) e);
      }
      if (e is TargetStartedEventArgs)
      {
        return GetPresentableString((TargetStartedEventArgs) e);
      }
      if (e is TargetFinishedEventArgs)
      {
        return GetPresentableString((TargetFinishedEventArgs) e);
      }
      if (e is TaskStartedEventArgs)
      {
        return GetPresentableString((TaskStartedEventArgs) e);
      }
      if (e is TaskFinishedEventArgs)
      {
        return GetPresentableString((TaskFinishedEventArgs) e);
      }
      // Any other event type, a custom event for example, yields just its full type name, with no
      // message or fields.
      if (e != null)
      {
        return e.GetType().FullName;
      }
      // A null event returns the literal marker text rather than throwing.
      return "NULL EVENT";
    }

    private static string GetPresentableString(BuildFinishedEventArgs e)
    {
      // Type prints the runtime type, so a derived event shows its own name even when a base-type
      // overload formats it.
      var presentableString = string.Format("Type={0}; SenderName={1}; Succeded={2}; Message={3}", e.GetType(),
        e.SenderName, e.Succeeded, e.Message);
      return presentableString;
    }

    private static string GetPresentableString(BuildStartedEventArgs e)
    {
      var presentableString = string.Format("Type={0}; SenderName={1}; Message={2}", e.GetType(), e.SenderName,
        e.Message);
      return presentableString;
    }

    private static string GetPresentableString(BuildErrorEventArgs e)
    {
      // Errors and warnings share one layout. Position fields come straight from the event, so a
      // diagnostic at 12:5 prints LineNumber=12; ColumnNumber=5.
      var presentableString = string.Format("Type={0}; SenderName={1}; Message={2}; ProjectFile={3}; File={4}; Subcategory={5}; LineNumber={6}; EndLineNumber={7}; ColumnNumber={8}; EndColumnNumber={9}; Code={10}",
        e.GetType(), e.SenderName, e.Message, e.ProjectFile, e.File, e.Subcategory, e.LineNumber, e.EndLineNumber, e.ColumnNumber, e.EndColumnNumber, e.Code);
      return presentableString;
    }

    private static string GetPresentableString(ProjectFinishedEventArgs e)
    {
      var presentableString = string.Format("Type={0}; SenderName={1}; Succeded={2}; Message={3}; ProjectFile={4}", e.GetType(),
        e.SenderName, e.Succeeded, e.Message, e.ProjectFile);
      return presentableString;
    }

    private static string GetPresentableString(ProjectStartedEventArgs e)
    {
      // ContextId and ParentContextId are the project instance ids of this project and of the
      // project that requested it, so a reader can pair a nested project start with its parent.
      var contextId = e.BuildEventContext.ProjectInstanceId;
      var parentContextId = e.ParentProjectBuildEventContext.ProjectInstanceId;
      var presentableString = string.Format("Type={0}; SenderName={1}; Message={2}; ProjectFile={3}; ContextId={4}; ParentContextId={5}", e.GetType(),
        e.SenderName, e.Message, e.ProjectFile, contextId, parentContextId);
      return presentableString;
    }

    private static string GetPresentableString(BuildWarningEventArgs e)
    {
      var presentableString = string.Format("Type={0}; SenderName={1}; Message={2}; ProjectFile={3}; File={4}; Subcategory={5}; LineNumber={6}; EndLineNumber={7}; ColumnNumber={8}; EndColumnNumber={9}; Code={10}",
        e.GetType(), e.SenderName, e.Message, e.ProjectFile, e.File, e.Subcategory, e.LineNumber, e.EndLineNumber, e.ColumnNumber, e.EndColumnNumber, e.Code);
      return presentableString;
    }

    private static string GetPresentableString(BuildMessageEventArgs e)
    {
      // Importance prints the MSBuild MessageImportance value: High, Normal or Low.
      var presentableString = string.Format("Type={0}; SenderName={1}; Message={2}; Importance={3}", e.GetType(),
        e.SenderName, e.Message, e.Importance);
      return presentableString;
    }

    private static string GetPresentableString(TargetStartedEventArgs e)
    {
      // ParentTarget names the target that caused this one to run, if there is one.
      var presentableString = string.Format("Type={0}; SenderName={1}; Message={2}; TargetName={3}; ParentTarget={4}", e.GetType(),
        e.SenderName, e.Message, e.TargetName, e.ParentTarget);
      return presentableString;
    }

    private static string GetPresentableString(TargetFinishedEventArgs e)
    {
      var presentableString = string.Format("Type={0}; SenderName={1}; Message={2}; TargetName={3}; Succeeded={4}; ProjectFile={5}", e.GetType(),
        e.SenderName, e.Message, e.TargetName, e.Succeeded, e.ProjectFile);
      return presentableString;
    }

    private static string GetPresentableString(TaskStartedEventArgs e)
    {
      // Task events carry TaskName and the ProjectFile of the task's project; the finished form
      // adds Succeeded.
      var presentableString = string.Format("Type={0}; SenderName={1}; Message={2}; TaskName={3}; ProjectFile={4}", e.GetType(),
        e.SenderName, e.Message, e.TaskName, e.ProjectFile);
      return presentableString;
    }

    private static string GetPresentableString(TaskFinishedEventArgs e)
    {
      var presentableString = string.Format("Type={0}; SenderName={1}; Message={2}; TaskName={3}; Succeeded={4}; ProjectFile={5}", e.GetType(),
        e.SenderName, e.Message, e.TaskName, e.Succeeded, e.ProjectFile);
      return presentableString;
    }
  }
}
