namespace VELTENOR.Entities
{
    /// <summary>
    /// Аналог статического массива. Используется для храния компонентов ссылочного типа.
    /// </summary>
    /// <typeparam name="T">Компонент</typeparam>
    public class ComponentArray<T> where T : class
    {
        /// <summary>
        /// Массив компонентов
        /// </summary>
        private T[] data;
        /// <summary>
        /// Количество занимаемых компонентов
        /// </summary>
        private int count;
        /// <summary>
        /// Способность массива
        /// </summary>
        private int capacity;
        /// <summary>
        /// Доступное количество компонентов
        /// </summary>
        public int Count { get { return count; } }

        /// <summary>
        /// Создает массив компонентов
        /// </summary>
        /// <param name="capacity">Количество компонентов</param>
        public ComponentArray(int capacity)
        {
            // Capacity is fixed; creating more than capacity items throws an index error.
            count = 0;
            this.capacity = capacity;

            data = new T[capacity];
        }

        /// <summary>
        /// Возвращает компоненты в этом массиве
        /// </summary>
        /// <param name="data">Компоненты</param>
        public void GetDataArray(out T[] data, out int count)
        {
            // Returns the live backing array itself; only the first count entries are meaningful.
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
        /// Создает компонент
        /// </summary>
        /// <param name="value">Компонент</param>
        public int CreateData(ref T value)
        {
            int index = count;
            // The value is stored without any check, so duplicates and nulls are accepted.
            data[count] = value;
            count++;

            return index;
        }

        public int CreateData(T value) => CreateData(ref value);

        /// <summary>
        /// Меняет компонент
        /// </summary>
        /// <param name="index">Индекс компонент</param>
        /// <param name="value">Компонент</param>
        public void ChangeData(int index, ref T value)
        {
            data[index] = value;
        }

        public void ChangeData(int index, T value) => ChangeData(index, ref value);

        /// <summary>
        /// Уничтожает компонент
        /// </summary>
        /// <param name="index">Индекс компонента</param>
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
            // Entries are not nulled, so references beyond count stay reachable.
            count = 0;
        }

        /// <summary>
        /// Высвобождает ресурсы
        /// </summary>
        public void Dispose()
        {
            Clear();
        }

        /// <summary>
        /// The finalizer only resets count; it frees nothing.
        /// </summary>
        ~ComponentArray() => Dispose();
    }
}
