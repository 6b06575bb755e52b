using Unity.Jobs;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Система. Ничего не хранит. Используется для работы с сущностями.
    /// </summary>
    public abstract class SystemBase
    {
        /// <summary>
        /// Создает эту систему
        /// </summary>
        /// <param name="capacitys">Способность систем сущностей</param>
        public abstract void OnCreateManager(int capacitys);

        /// <summary>
        /// Обновляет зависимость
        /// </summary>
        /// <param name="inputDeps">Входная зависимость</param>
        /// <returns>Выходная зависимость</returns>
        public abstract JobHandle OnUpdate(JobHandle inputDeps);

        /// <summary>
        /// Уничтожает эту систему
        /// </summary>
        public abstract void OnDestroyManager();
    }
}
