// Stand-in for DevExpress's description of a check box editor of a cell (not served): it tells when its check changes.
using System;

namespace DevExpress.XtraEditors.Repository
{
  public class RepositoryItemCheckEdit : RepositoryItem
  {
    public event EventHandler CheckedChanged;
  }
}
