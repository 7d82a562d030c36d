using System.Collections.Generic;

namespace SolneDex
{
    /// <summary>
    /// Reuses released objects; Get makes a new one when none is free.
    /// </summary>
    public class ObjectPool<T> where T : new()
    {
        private readonly Stack<T> m_freeObjects = new Stack<T>();

        public T Get()
        {
            return m_freeObjects.Count > 0 ? m_freeObjects.Pop() : new T();
        }

        public void Release(T obj)
        {
            m_freeObjects.Push(obj);
        }
    }
}
