/*
 * Callback signature that receives a time value as a double.
 */
namespace zxGs
{
    public delegate void TimeUpdateHandler(double time);
}
