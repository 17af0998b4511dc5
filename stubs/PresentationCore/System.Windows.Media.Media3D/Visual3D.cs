// Stand-in for WPF's visual of three dimensions (PresentationCore; test-only WPF under Mono): the type that the UI
// platform's walks of the visual tree ask for; none is made here.
namespace System.Windows.Media.Media3D
{
  public abstract class Visual3D : DependencyObject
  {
  }
}
