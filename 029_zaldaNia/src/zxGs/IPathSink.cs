/*
 * Internal sink that receives one dxfu path on each call to Process.
 */
namespace zxGs
{
    internal interface IPathSink
    {
        void Process(dxfu path);
    }
}
