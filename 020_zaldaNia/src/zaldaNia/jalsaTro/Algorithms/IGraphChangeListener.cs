/*
 * Single-method callback that receives graph change notifications as kppahmkbti arguments.
 */
namespace zaldaNia.jalsaTro.Algorithms
{
  public interface IGraphChangeListener
  {
    void OnGraphChanged(kppahmkbti e);
  }
}
