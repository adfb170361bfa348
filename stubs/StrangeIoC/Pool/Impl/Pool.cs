// Stands in for StrangeIoC's Pool<T>: hands out a returned instance if there is one, else a new one.
using System;
using System.Collections.Generic;
using strange.extensions.pool.api;

namespace strange.extensions.pool.impl
{
    public class Pool<T> : IPool<T>
    {
        private readonly Stack<T> _available = new Stack<T>();

        /// <summary>Makes new instances; by default the type's parameterless constructor.</summary>
        public Func<T> instanceProvider { get; set; }

        public int available => _available.Count;

        public int instanceCount { get; private set; }

        public void Add(T value)
        {
            instanceCount++;
            _available.Push(value);
        }

        public T GetInstance()
        {
            if (_available.Count > 0) return _available.Pop();
            instanceCount++;
            return instanceProvider != null ? instanceProvider() : (T)Activator.CreateInstance(typeof(T), true);
        }

        public void ReturnInstance(T value)
        {
            if (value is IPoolable poolable) poolable.Restore();
            _available.Push(value);
        }

        public void Clean()
        {
            _available.Clear();
            instanceCount = 0;
        }
    }
}
