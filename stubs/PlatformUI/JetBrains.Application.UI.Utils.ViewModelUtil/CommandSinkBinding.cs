// Stand-in for the platform's binding of a routed command to a command sink: the command's queries and runs go to the
// sink.
using System.Windows.Input;

namespace JetBrains.Application.UI.Utils.ViewModelUtil
{
  public class CommandSinkBinding : CommandBinding
  {
    private ICommandSink myCommandSink;

    public ICommandSink CommandSink
    {
      get => myCommandSink;
      set
      {
        if (myCommandSink == null)
        {
          CanExecute += (sender, args) =>
          {
            args.CanExecute = myCommandSink.CanExecuteCommand(args.Command, args.Parameter, out var handled);
            args.Handled = handled;
          };
          Executed += (sender, args) =>
          {
            myCommandSink.ExecuteCommand(args.Command, args.Parameter, out var handled);
            args.Handled = handled;
          };
        }
        myCommandSink = value;
      }
    }
  }
}
