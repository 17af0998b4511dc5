/*
 * Serializable outcome of a server task. Failures accumulate as TaskException entries, a response
 * object travels inside a CustomSerializationContainer, and NUnit reports and a new server pid can
 * be attached. Each SetException call also scans the exception tree for IgnoreException and
 * RequireCaptureTracesException. ThrowIfUnsuccessful later turns the stored failures into one
 * exception, which is an NUnit IgnoreException when any ignore exception was seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using JetBrains.Application.PerformanceTracking;
using JetBrains.Util;
using NUnit.Framework;

namespace JetBrains.Platform.Test.Integration.FrameworkCommon.Server
{
  [Serializable]
  public class TaskResult
  {
    [CanBeNull] private TaskException[] myExceptions;
    [CanBeNull] private string myMessage;
    
    [CanBeNull]
    public List<Report> Reports;
    
    public bool HasIgnoreExceptions;
    public bool HasRequireCaptureTracesExceptions;
    [NotNull] private CustomSerializationContainer myResponseContainer;
    private int myNewServerPid;

    /// <summary>
    /// True when no exceptions have been recorded, so a fresh result counts as successful.
    /// </summary>
    public bool IsSuccessful
    {
      get { return myExceptions == null || myExceptions.Length == 0; }
    }

    public InTestServerId NewServerPid
    {
      get { return (InTestServerId)myNewServerPid; }
    }

    public object Response
    {
      get { return myResponseContainer.Unwrap(); }
    }

    public void SetResponse(object data)
    {
      myResponseContainer = CustomSerializationContainer.Wrap(data);
    }
    
    public void SetNewServerPid(int pid)
    {
      myNewServerPid = pid;
    }

    public void SetReports(List<Report> reports) => Reports = reports;

    public void SetException([NotNull]CompoundException ex)
    {
      if (ex == null)
        throw new ArgumentNullException("ex");

      // Limit max count of exceptions not to cause WCF buffer exhausting due to too long response message.
      if (ex.Exceptions.Count > 20)
      {
        // For example, with 25 exceptions the five beyond the first 20 are removed and a note
        // stating 25 is appended, leaving 21. The caller's list is modified in place.
        var undumpedException = new Exception(String.Format("Too many exceptions ({0}) showing only 20.", ex.Exceptions.Count));
        var exceptionsToRemove = ex.Exceptions.Except(ex.Exceptions.Take(20)).ToArray();
        ex.Exceptions.RemoveRange(exceptionsToRemove);
        ex.Exceptions.Add(undumpedException);
      }

      // The whole compound becomes one new entry appended after earlier ones, and myMessage is
      // overwritten with the latest rendered message.
      var newExceptions = (myExceptions ?? EmptyArray<TaskException>.Instance).Concat(TaskExecutor.ConvertExceptions(ex, out myMessage));
      myExceptions = newExceptions.ToArray();
      
      SetHasIgnoreExceptions(ex);
      SetHasRequireCaptureTracesExceptions(ex);
    }

    public void ThrowIfUnsuccessful()
    {
      if (IsSuccessful) return;
      
      var bld = new StringBuilder();
      // Falls back to a generic first line when no message was recorded.
      bld.AppendLine(!myMessage.IsEmpty() ? myMessage : "The task has failed.");
      if (myExceptions != null)
      {
        foreach (var e in myExceptions)
        {
          bld.AppendLine();
          bld.AppendLine("————————————————————————————————");
          bld.AppendLine(e.Message);
          bld.AppendLine(e.StackTrace);
        }
      }

      // The accumulated text is cut to at most 102,400 characters, and the trimming note is then
      // appended.
      const int maxCharacters = (1024 * 100);
      string truncatedString = String.Format("{0}output trimmed to first {1} symbols.", Environment.NewLine, maxCharacters);
      var cuttedMessage = bld.ToString().Substring(0, Math.Min(bld.ToString().Length, maxCharacters));
      var finalMessage = cuttedMessage + truncatedString;
      if (!HasIgnoreExceptions)
        throw new InvalidOperationException(finalMessage);
      else
        throw new IgnoreException(finalMessage);
    }

    /// <summary>
    /// Recurses into each child of a CompoundException and walks the InnerException chain of any
    /// other exception; once the flag is set, further calls and the loop stop early.
    /// </summary>
    private void SetHasIgnoreExceptions(Exception ex)
    {
      if (HasIgnoreExceptions) return;
      
      var aggrEx = ex as CompoundException;
      if (aggrEx != null)
      {
        foreach (var e in aggrEx.Exceptions)
          SetHasIgnoreExceptions(e);
      }
      else
      {
        for (var e = ex; e != null && !HasIgnoreExceptions; e = e.InnerException)
        {
          if (e is IgnoreException)
            HasIgnoreExceptions = true;
        }
      }
    }

    /// <summary>
    /// Uses the same traversal as SetHasIgnoreExceptions, but looks for
    /// RequireCaptureTracesException.
    /// </summary>
    private void SetHasRequireCaptureTracesExceptions(Exception ex)
    {
      if (HasRequireCaptureTracesExceptions) return;
      
      var aggrEx = ex as CompoundException;
      if (aggrEx != null)
      {
        foreach (var e in aggrEx.Exceptions)
          SetHasRequireCaptureTracesExceptions(e);
      }
      else
      {
        for (var e = ex; e != null && !HasRequireCaptureTracesExceptions; e = e.InnerException)
        {
          if (e is RequireCaptureTracesException)
            HasRequireCaptureTracesExceptions = true;
        }
      }
    }
  }
}
