/*
 * Internal callback signature that receives a pair of nVfk items.
 */
namespace zxGs
{
    internal delegate void ItemPairHandler(nVfk first, nVfk second);
}
