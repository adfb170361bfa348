// Stands in for StrangeIoC's IPool<T>: instances handed out and taken back.
namespace strange.extensions.pool.api
{
    public interface IPool<T>
    {
        T GetInstance();
        void ReturnInstance(T value);
        void Add(T value);
        void Clean();
        int available { get; }
        int instanceCount { get; }
    }
}
