// Stand-in for WPF's System.Printing.PrintTicket (ReachFramework), test-only: the type of a field of 029's canvas control.
namespace System.Printing
{
  public class PrintTicket
  {
  }
}
