// Stand-in for Unity.Collections / Unity.Burst (Unity packages): NativeArray over a managed array.
using System;

namespace Unity.Collections
{
    public enum Allocator
    {
        Persistent = 4
    }

    public enum NativeArrayOptions
    {
        UninitializedMemory = 0,
        ClearMemory = 1
    }

    public struct NativeArray<T> : IDisposable where T : struct
    {
        private T[] items;

        /// <summary>
        /// The allocator and options are ignored, and the managed backing array always starts
        /// zeroed, even with UninitializedMemory.
        /// </summary>
        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length), "Length must be >= 0");
            }
            items = new T[length];
        }

        public int Length => items == null ? 0 : items.Length;

        public bool IsCreated => items != null;

        public T this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void Dispose()
        {
            items = null;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class WriteOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class NativeDisableParallelForRestrictionAttribute : Attribute
    {
    }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class NativeDisableContainerSafetyRestrictionAttribute : System.Attribute
    {
    }
}

namespace Unity.Burst
{
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct | System.AttributeTargets.Method)]
    public sealed class BurstCompileAttribute : System.Attribute
    {
    }
}
