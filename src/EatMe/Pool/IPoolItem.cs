/*
 * Contract for pooled items: an id, typed data and a destroyed event.
 */
using System;


namespace EatMe.Pool
{
    public interface IPoolItem<T>
    {
        event Action OnDestroyed;
        long Id { get; }
        void SetData(T data);
    }
}
