/*
 * Gold-file test harness for library generators. A subclass supplies the test-data folder and the
 * generator, and DoTest runs the generator on one input, writing to a .tmp file, then compares
 * that text with the .gold file.
 */
#region

using System;
using System.IO;
using Microsoft.Build.Framework;
using Microsoft.Build.Tasks;
using Microsoft.Build.Utilities;
using NUnit.Framework;

#endregion

namespace JetBrains.MelbeTra.Build.Tools
{
  public abstract class LibGeneratorTestBase
  {
    protected abstract string RelativeTestDataPath { get; }

    protected abstract ILibGenerator CreateGenerator(string inputFile, string tmpFile, TaskLoggingHelper helper);

    protected void DoTest(string fileName)
    {
      string dir = Environment.CurrentDirectory + RelativeTestDataPath;
      string inputFile = dir + @"\" + fileName;
      string tmpFile = dir + @"\" + fileName + ".tmp";
      string goldFile = dir + @"\" + fileName + ".gold";

      // Removing an old .tmp means a run that writes nothing cannot pass on an earlier run's
      // output.
      if (File.Exists(tmpFile))
        File.Delete(tmpFile);

      ILibGenerator generator = CreateGenerator(inputFile, tmpFile, new TaskLoggingHelper(new Error()));
      generator.Generate();
      string actualOutput = File.ReadAllText(tmpFile);
      string goldOutput = File.ReadAllText(goldFile);

      if (actualOutput != goldOutput)
      {
        Assert.Fail();
        return;
      }

      // Only reached on a match, since Assert.Fail throws, so a mismatched .tmp stays for
      // inspection.
      File.Delete(tmpFile);
    }
  }
}
