// Stand-in for WPF's columns of a grid (Mono has no WPF), for the tests' output only.
namespace System.Windows.Controls
{
  public sealed class ColumnDefinitionCollection : Collections.ObjectModel.Collection<ColumnDefinition>
  {
  }
}
