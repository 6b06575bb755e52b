using Unity.Jobs;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Система, хранящая урезанные даты (именно "даты") сущности.
    /// Может всегда предоставить только последнии созданные урезанные даты из системы.
    /// Пример: батчевая система для физики, с орторбражением коллизий вместо реальной физики.
    /// Или рендер для батчей.
    /// </summary>
    /// <typeparam name="EntityType">Целевые "цельные" даты сущности</typeparam>
    /// <typeparam name="ArrayType">Хранилище даты для упрощения работы с ними</typeparam>
    public abstract class СuttedDataSystem<EntityType, ArrayType> : SystemBase
        where EntityType : struct
        where ArrayType : struct
    {
        /// <summary>
        /// Зависимость системы
        /// </summary>
        protected JobHandle dependency;

        /// <summary>
        /// Создать "цельную" сущность для этой системы
        /// </summary>
        /// <param name="data">Даты сущности</param>
        public abstract void CreateEntity(ref EntityType data);

        /// <summary>
        /// Создать сущность для этой системы
        /// </summary>
        /// <param name="data">Даты сущности</param>
        public void CreateEntity(EntityType data) => CreateEntity(ref data);

        /// <summary>
        /// Уничтожить неисползуемые в этой системе сущности
        /// </summary>
        public abstract void DestroyUnusedEntities();

        /// <summary>
        /// Возвращает массивы дат этой системы
        /// </summary>
        /// <param name="dataArrays">Массивы дат</param>
        public abstract void GetDataArraysUnsafe(out ArrayType dataArrays);

        /// <summary>
        /// Обновляет зависимость
        /// </summary>
        /// <param name="inputDeps">Входная зависимость</param>
        /// <returns>Выходная зависимость</returns>
        public override JobHandle OnUpdate(JobHandle inputDeps)
        {
            // Only stores the handle for subclasses; this base schedules no work.
            dependency = inputDeps;

            return dependency;
        }
    }
}
