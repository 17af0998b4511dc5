// Stand-in for WPF's rows of a grid (Mono has no WPF), for the tests' output only.
namespace System.Windows.Controls
{
  public sealed class RowDefinitionCollection : Collections.ObjectModel.Collection<RowDefinition>
  {
  }
}
