// Stand-in for Smooth.Foundations (object pools and delegates).
using System.Collections.Generic;

namespace Smooth.Delegates
{
    public delegate T DelegateFunc<T>();

    public delegate void DelegateAction<T>(T t);
}

namespace Smooth.Algebraics
{
    // The game's files name this namespace but use none of its types; Unit is its smallest one.
    public struct Unit
    {
    }
}

namespace Smooth.Pools
{
    using Smooth.Delegates;

    // Pre-creates size items; Borrow hands out a pooled item (or a new one when the pool is empty),
    // Release resets the item and puts it back.
    public class Pool<T>
    {
        readonly Stack<T> values = new Stack<T>();
        readonly DelegateFunc<T> create;
        readonly DelegateAction<T> reset;

        public readonly string name;

        public Pool(DelegateFunc<T> create, DelegateAction<T> reset, int size, string name)
        {
            this.create = create;
            this.reset = reset;
            this.name = name;
            for (int i = 0; i < size; i++)
            {
                values.Push(create());
            }
        }

        public T Borrow()
        {
            return values.Count > 0 ? values.Pop() : create();
        }

        public void Release(T value)
        {
            reset(value);
            values.Push(value);
        }
    }
}
