// Stand-in for Visual Studio's debugger engine's custom message between the components of a connection: sent higher,
// it goes to the next component above the one that has it (from the lowest), and the reply is what that one returns;
// none when no component is above.
using System;

namespace Microsoft.VisualStudio.Debugger
{
  public class DkmCustomMessage
  {
    private int myLevel = -1;

    private DkmCustomMessage(DkmTransportConnection connection, DkmProcess process, Guid sourceId, int messageCode, object parameter1, object parameter2)
    {
      Connection = connection;
      Process = process;
      SourceId = sourceId;
      MessageCode = messageCode;
      Parameter1 = parameter1;
      Parameter2 = parameter2;
    }

    public static DkmCustomMessage Create(DkmTransportConnection connection, DkmProcess process, Guid sourceId, int messageCode, object parameter1, object parameter2) =>
      new DkmCustomMessage(connection, process, sourceId, messageCode, parameter1, parameter2);

    public DkmTransportConnection Connection { get; }
    public DkmProcess Process { get; }
    public Guid SourceId { get; }
    public int MessageCode { get; }
    public object Parameter1 { get; }
    public object Parameter2 { get; }

    public DkmCustomMessage SendHigher()
    {
      if (++myLevel >= Connection.Components.Count)
        return null;
      return Connection.Components[myLevel].SendHigher(this);
    }
  }
}
