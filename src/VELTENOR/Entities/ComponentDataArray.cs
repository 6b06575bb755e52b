using Unity.Collections;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Массив дата-компонентов.
    /// </summary>
    /// <typeparam name="T">Дата-компонент</typeparam>
    public class ComponentDataArray<T> where T : struct
    {
        /// <summary>
        /// Дата-компоненты
        /// </summary>
        private NativeArray<T> data;
        /// <summary>
        /// Количество занимаемых дата-компонентов
        /// </summary>
        private int count;
        /// <summary>
        /// Способность массива
        /// </summary>
        private int capacity;
        /// <summary>
        /// Доступное количество дата-компонент
        /// </summary>
        public int Count { get { return count; } }

        public ComponentDataArray(int capacity)
        {
            count = 0;
            this.capacity = capacity;

            // Memory is uninitialised, so entries at or beyond count hold undefined values.
            // Persistent memory stays allocated until Dispose is called.
            data = new NativeArray<T>(capacity, Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
        }

        /// <summary>
        /// Возвращает дата-компоненты в этом массиве
        /// </summary>
        /// <param name="data">Дата-компоненты</param>
        public void GetDataArray(out NativeArray<T> data, out int count)
        {
            // Returns the same NativeArray, not a copy; it is valid only until Dispose, and only
            // the first count entries are meaningful.
            data = this.data;
            count = this.count;
        }

        /// <summary>
        /// Гет даты
        /// </summary>
        public void GetData(int index, out T value)
        {
            value = data[index];
        }

        /// <summary>
        /// Создает дата-компонент
        /// </summary>
        /// <param name="value">Дата-компонент</param>
        public int CreateData(ref T value)
        {
            int index = count;
            // Capacity is fixed; creating more than capacity items throws an index error.
            data[count] = value;
            count++;

            return index;
        }

        public int CreateData(T value) => CreateData(ref value);

        /// <summary>
        /// Меняет дата-компонент
        /// </summary>
        /// <param name="index">Индекс дата-компонент</param>
        /// <param name="value">Дата-компонент</param>
        public void ChangeData(int index, ref T value)
        {
            data[index] = value;
        }

        public void ChangeData(int index, T value) => ChangeData(index, ref value);

        /// <summary>
        /// Уничтожает дата-компонент
        /// </summary>
        /// <param name="index">Индекс дата-компонента</param>
        public void DestroyData(int index)
        {
            // Swap-remove: the last item fills the gap, so the index of that last item changes.
            // Removing from an empty array fails on index -1.
            data[index] = data[count - 1];
            count--;
        }

        /// <summary>
        /// Чистит массив
        /// </summary>
        public void Clear()
        {
            count = 0;
        }

        /// <summary>
        /// Высвобождает ресурсы
        /// </summary>
        public void Dispose()
        {
            Clear();
            // Frees the native memory; calling Dispose a second time fails on the NativeArray.
            data.Dispose();
            System.GC.SuppressFinalize(this);
        }

        ~ComponentDataArray() => Dispose();
    }
}
