/*
 * Recycles instances of T through a stack. The constructor pre-creates preCount objects, Get pops
 * one or creates a new one when the stack is empty, and Release pushes it back. CountAll counts
 * every object ever created, and CountActive is derived as CountAll minus the stack size.
 */
using System.Collections;
using System.Collections.Generic;

namespace PP
{
    public class PPObjectPool<T> where T : new()
    {
        private readonly Stack<T> _stack = new Stack<T>();

        /// <summary>
        /// Total count has created.
        /// </summary>
        public int CountAll { get; private set; }

        /// <summary>
        /// Total count return to client.
        /// </summary>
        public int CountActive
        {
            get { return CountAll - CountInactive; }
        }

        /// <summary>
        /// Total count created but not used.
        /// </summary>
        public int CountInactive
        {
            get { return _stack.Count; }
        }

        public PPObjectPool(int preCount)
        {
            for (int i = 0; i < preCount; ++i)
            {
                T newObj = new T();
                _stack.Push(newObj);
                ++CountAll;
            }
        }

        public T Get()
        {
            T element;
            if (_stack.Count == 0)
            {
                element = new T();
                ++CountAll;
            }
            else
            {
                element = _stack.Pop();
            }

            return element;
        }

        /// <summary>
        /// Pushes without any checks. Releasing the same object twice puts it on the stack twice,
        /// so Get can hand it out twice, and each release lowers CountActive by one.
        /// </summary>
        public void Release(T element)
        {
            _stack.Push(element);
        }
    }
}
