/*
 * Carries MSBuild loading failures as error objects and delivers them to consumers. The three
 * error types each give display text and dispatch themselves to the matching method of an
 * IMsBuildLoaderErrorVisitor through Accept. VisitingConsumer turns each logged error into that
 * visitor call. LoggerX is an MSBuild logger: build errors reach the shared MsBuildErrorConsumers
 * as MsBuildProjectLoadError values, and every build event is written to the verbose log.
 */
using System;
using Microsoft.Build.Exceptions;
using Microsoft.Build.Framework;
using JetBrains.Metadata.Utils;
using JetBrains.ProjectModel.SolutionFileParser;
using JetBrains.Util;
using JetBrains.Util.Logging;


namespace JetBrains.ProjectModel.MsBuild.Diagnostics
{
  public class SolutionFileNotFound : IMsBuildLoaderError
  {
    public FileSystemPath Path { get; private set; }

    public SolutionFileNotFound(FileSystemPath path)
    {
      Path = path;
    }

    public string PresentableText
    {
      get { return string.Format("Solution file wasn't found at location '{0}'", Path.FullPath); }
    }

    public void Accept(IMsBuildLoaderErrorVisitor visitor)
    {
      visitor.VisitSolutionFileNotFound(this);
    }
  }

  public class MsBuildProjectLoadError : IMsBuildLoaderError
  {
    public string Message { get; private set; }
    public int LineNumber { get; private set; }
    public int ColumnNumber { get; private set; }

    public string PresentableText
    {
      get
      {
        // -1 marks an error with no known position, as set by the message-only constructor; such
        // errors show only the message, while others read like "Bad element at (3:5)".
        if (LineNumber != -1)
          return string.Format("{0} at ({1}:{2})", Message, LineNumber, ColumnNumber);
        return Message;
      }
    }

    public void Accept(IMsBuildLoaderErrorVisitor visitor)
    {
      visitor.VisitMsBuildProjectLoadError(this);
    }


    public MsBuildProjectLoadError(string message, int lineNumber, int columnNumber)
    {
      Message = message;
      LineNumber = lineNumber;
      ColumnNumber = columnNumber;
    }

    public MsBuildProjectLoadError(string message)
    {
      Message = message;
      LineNumber = -1;
      ColumnNumber = -1;
    }

    public MsBuildProjectLoadError(InvalidProjectFileException exception)
    {
      Message = exception.Message;
      LineNumber = exception.LineNumber;
      ColumnNumber = exception.ColumnNumber;
    }
  }

  public class SolutionFileParseError : IMsBuildLoaderError
  {
    public ISlnFile SlnFile { get; private set; }

    public SolutionFileParseError(ISlnFile slnFile)
    {
      SlnFile = slnFile;
    }

    public string PresentableText
    {
      get { return SlnFile.ErrorMessage; }
    }

    public void Accept(IMsBuildLoaderErrorVisitor visitor)
    {
      visitor.VisitSolutionFileParseError(this);
    }
  }

  public class VisitingConsumer : IMsBuildErrorConsumer
  {
    private readonly IMsBuildLoaderErrorVisitor myVisitor;

    public VisitingConsumer(IMsBuildLoaderErrorVisitor visitor)
    {
      myVisitor = visitor;
    }

    /// <summary>
    /// Double dispatch: Accept calls back the visitor method for the error's concrete type, so this
    /// consumer needs no type checks.
    /// </summary>
    public void LogError(IMsBuildLoaderError error)
    {
      error.Accept(myVisitor);
    }
  }

  public class LoggerX : ILogger
  {
    private readonly MsBuildErrorConsumers myConsumers;

    public LoggerX(MsBuildErrorConsumers consumers)
    {
      myConsumers = consumers;
    }


    #region ILogger implementation

    /// <summary>
    /// Must be called before the build raises events, because the handlers are only attached here.
    /// </summary>
    public void Initialize(IEventSource eventSource)
    {
      if (eventSource == null)
        throw new ArgumentNullException("eventSource");

      eventSource.ErrorRaised += OnEventSourceOnErrorRaised;
      eventSource.AnyEventRaised += EventSourceOnAnyEventRaised;
    }

    private void EventSourceOnAnyEventRaised(object sender, BuildEventArgs buildEventArgs)
    {
      Logger.LogMessage(LoggingLevel.VERBOSE, "MsBuild: " + buildEventArgs.Message);
    }

    private void OnEventSourceOnErrorRaised(object sender, BuildErrorEventArgs args)
    {
      // The file name is folded into the message text, e.g. "Unknown task in file 'a.csproj'",
      // while line and column stay separate for the position suffix.
      myConsumers.LogError(new MsBuildProjectLoadError(
                             string.Format("{0} in file '{1}'", args.Message, args.File),
                             args.LineNumber, args.ColumnNumber));
    }


    /// <summary>
    /// Handlers are never detached here, so the logger stays subscribed for the event source's
    /// lifetime.
    /// </summary>
    public void Shutdown()
    {
    }


    /// <summary>
    /// Verbosity and Parameters are stored only for the ILogger contract; nothing in this class
    /// reads them.
    /// </summary>
    public LoggerVerbosity Verbosity { get; set; }
    public string Parameters { get; set; }

    #endregion
  }
}
