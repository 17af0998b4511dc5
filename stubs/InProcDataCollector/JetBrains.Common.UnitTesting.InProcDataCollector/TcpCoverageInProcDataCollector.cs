// Stand-in for the coverage tool's in-process data collector. Loaded by the test host, it connects to the
// loopback port that its configuration names and sends one JSON line when the test session starts and one when
// it ends, waiting each time for the "ok" that the console runner answers; once started, it says so in a message.
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Xml.Linq;
using Microsoft.VisualStudio.TestPlatform.ObjectModel.DataCollection;
using Microsoft.VisualStudio.TestPlatform.ObjectModel.DataCollector.InProcDataCollector;
using Microsoft.VisualStudio.TestPlatform.ObjectModel.InProcDataCollector;

namespace JetBrains.Common.UnitTesting.InProcDataCollector
{
  public class TcpCoverageInProcDataCollector : InProcDataCollection
  {
    private TcpClient myClient;
    private StreamReader myReader;
    private StreamWriter myWriter;

    public void Initialize(IDataCollectionSink dataCollectionSink)
    {
    }

    public void TestSessionStart(TestSessionStartArgs testSessionStartArgs)
    {
      var configuration = XElement.Parse(testSessionStartArgs.Configuration);
      string Setting(string name) => configuration.DescendantsAndSelf(name).First().Value;
      myClient = new TcpClient(Setting("Hostname"), int.Parse(Setting("Port")));
      myReader = new StreamReader(myClient.GetStream());
      myWriter = new StreamWriter(myClient.GetStream()) {AutoFlush = true};
      Send("{\"command\":\"start\"}");
      myWriter.WriteLine("{\"message\":\"In-process data collector stand-in: measuring started\"}");
    }

    public void TestCaseStart(TestCaseStartArgs testCaseStartArgs)
    {
    }

    public void TestCaseEnd(TestCaseEndArgs testCaseEndArgs)
    {
    }

    public void TestSessionEnd(TestSessionEndArgs testSessionEndArgs)
    {
      Send("{\"command\":\"end\"}");
      myClient.Close();
    }

    private void Send(string line)
    {
      myWriter.WriteLine(line);
      var answer = myReader.ReadLine();
      if (answer != "ok")
        throw new InvalidOperationException("The console runner answered '" + answer + "' instead of 'ok'");
    }
  }
}
