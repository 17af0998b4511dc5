// Stand-in for DevExpress's description of a text editor of a cell (not served).
namespace DevExpress.XtraEditors.Repository
{
  public class RepositoryItemTextEdit : RepositoryItem
  {
  }
}
