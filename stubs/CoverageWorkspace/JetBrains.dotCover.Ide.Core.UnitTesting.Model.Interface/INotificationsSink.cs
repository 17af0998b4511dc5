// Stand-in for the coverage tool's notifications of a unit test session or of the solution's coverage, as their views
// show them: operations in progress, warnings and errors.
using System;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface
{
  public interface INotificationsSink
  {
    void ClearErrorsAndWarnings();

    /// <summary>Shown until disposed.</summary>
    IDisposable AddOperationNotification(string text);

    /// <summary>Shown while the lifetime lives.</summary>
    void AddOperationNotification(string text, Lifetime lifetime);

    /// <summary>Shown until the task ends.</summary>
    void AddOperationNotification(string text, System.Threading.Tasks.Task task);

    void AddWarningNotification(string text);

    void AddErrorNotification(string text);

    /// <summary>Shown while the lifetime lives.</summary>
    void AddErrorNotification(string text, Lifetime lifetime);
  }
}
