// Stand-in for WPF's System.Printing.PrintQueue (System.Printing), test-only: the type of a field of 029's canvas control.
namespace System.Printing
{
  public class PrintQueue
  {
  }
}
