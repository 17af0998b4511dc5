// Stand-in for DevExpress's editors of a control's cells (not served).
using System.Collections.Generic;

namespace DevExpress.XtraEditors.Repository
{
  public class RepositoryItemCollection : List<RepositoryItem>
  {
  }
}
