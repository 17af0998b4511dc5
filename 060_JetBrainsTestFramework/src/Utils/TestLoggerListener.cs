/*
 * Logger listener whose base collects logged exceptions into a TestWrapperException, whose Message
 * renders the distinct ones. Its special-throw hook turns a leading NUnit ignore or inconclusive
 * request from test code into the matching NUnit exception.
 */
using System;
using System.Linq;
using JetBrains.Util.Special;
using JetBrains.Util;
using JetBrains.Util.Tests;
using NUnit.Framework;

namespace JetBrains.TestFramework.Utils
{
  public class TestLoggerListener : ThrowsAccumulatedLoggerExceptions
  {
    private class TestWrapperException : CompoundException
    {
      public override string Message
      {
        get
        {
          var innerExceptions = GetDistinctExceptions();

          // With several exceptions, each is numbered with zero padding to the digit count of the
          // total. For 12, floor(log10 12) + 1 = 2, giving #01 through #12.
          return innerExceptions.Count switch
          {
            0 => "There were no exceptions.",
            1 => innerExceptions[0].RenderException().FullText,
            _ =>
              $"{innerExceptions.Count} exceptions were thrown.{Environment.NewLine}{innerExceptions.Select((ex, idx) => $"#{(idx + 1).ToString(String.Format("D{0}", (int)Math.Floor(Math.Log(innerExceptions.Count, 10)) + 1))}: {ex.RenderException().FullText}").AggregateString(Environment.NewLine)}",
          };
        }
      }
    }

    public TestLoggerListener() : base(() => new TestWrapperException())
    {
    }

    protected override void ThrowLoggedExceptions_ThrowSpecial(CompoundException compound)
    {
      if(compound == null)
        throw new ArgumentNullException(nameof(compound));

      // Only the first accumulated exception decides, whether it is thrown directly or wrapped in
      // a LoggerException. The rendered message is shortened to TestLimits.MaxSize, and the
      // compound is kept as the inner exception.
      if(compound.Exceptions.FirstOrDefault().IfNotNull(ex => ex is IgnoreException || (ex is LoggerException && ex.InnerException is IgnoreException)))
        throw new IgnoreException("The test is ignored by request from test code. " + compound.RenderException().Message.DropMiddleIfLong(TestLimits.MaxSize), compound);

      if(compound.Exceptions.FirstOrDefault().IfNotNull(ex => ex is InconclusiveException || (ex is LoggerException && ex.InnerException is InconclusiveException)))
        throw new InconclusiveException("The test is inconclusive by request from test code. " + compound.RenderException().Message.DropMiddleIfLong(TestLimits.MaxSize), compound);
    }
  }
}
