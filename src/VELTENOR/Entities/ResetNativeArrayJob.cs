/*
 * Two jobs that overwrite array elements with one value. The parallel job writes every index it is
 * scheduled over. The other writes only the indices listed in the first indexCount entries of
 * index, and a repeated index simply receives the same value again.
 */
using Unity.Jobs;
using Unity.Collections;

namespace VELTENOR.Entities
{
    public struct ResetNativeArrayJob<T> : IJobParallelFor where T : struct
    {
        public NativeArray<T> source;
        public T value;
        
        public void Execute(int index)
        {
            source[index] = value;
        }
    }
    
    public struct ResetNativeArrayByInexJob<T> : IJob where T : struct
    {
        [ReadOnly] public NativeArray<int> index;
        public int indexCount;
        public T value;
        public NativeArray<T> source;

        public void Execute()
        {
            for (int i = 0; i < indexCount; i++)
            {
                source[index[i]] = value;
            }
        }
    }
}
