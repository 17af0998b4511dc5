/*
 * Reads an item's PreferredSize and compares sizes by exact Width and Height. It writes a size
 * into the Gxh4 found for the item, and does nothing when no Gxh4 is found.
 */
using zxGs;
using zaldaNia.Geometry;

namespace zxGs
{
  internal class bxsK : DxD7
  {
    public object L04x(object item)
    {
      return ((sxyv)item).PreferredSize;
    }

    public void y043(object item, object value)
    {
      var context = (sxyv) item;
      var size = (fxog) value;
      var styleSupport = PxaH.TxaJ<Gxh4>(context);
      if(styleSupport != null)
      {
        styleSupport.Width = size.Width;
        styleSupport.Height = size.Height;
      }
    }

    public bool M04V(object a, object b)
    {
      var sizeA = (SizeD) a;
      var sizeB = (SizeD) b;
      return sizeA.Width == sizeB.Width && sizeA.Height == sizeB.Height;
    }

    internal static readonly DxD7 Kxsj = new bxsK();    
  }
}
