// Stands in for StrangeIoC's IPoolable: an object a pool hands out again after Restore.
namespace strange.extensions.pool.api
{
    public interface IPoolable
    {
        void Restore();
        void Retain();
        void Release();
        bool retain { get; }
    }
}
