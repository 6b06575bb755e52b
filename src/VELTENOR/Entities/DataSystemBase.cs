using Unity.Jobs;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Система, хранящая даты (именно "даты") сущности.
    /// </summary>
    /// <typeparam name="EntityType">Даты текущей сущности</typeparam>
    /// <typeparam name="ArrayType">Хранилище даты для упрощения работы с ними</typeparam>
    public abstract class DataSystemBase<EntityType, ArrayType> : SystemBase
        where EntityType : struct
        where ArrayType : struct
    {
        /// <summary>
        /// Зависимость системы
        /// </summary>
        protected JobHandle dependency;

        /// <summary>
        /// Создать сущность для этой системы
        /// </summary>
        /// <param name="entity">Сущность</param>
        /// <param name="data">Даты сущности</param>
        public abstract void CreateEntity(Entity entity, ref EntityType data);

        /// <summary>
        /// Создать сущность для этой системы
        /// </summary>
        /// <param name="entity">Сущность</param>
        /// <param name="data">Даты сущности</param>
        public void CreateEntity(Entity entity, EntityType data) => CreateEntity(entity, ref data);

        /// <summary>
        /// Уничтожить сущность этой системы
        /// </summary>
        /// <param name="entity">Сущность</param>
        public abstract void DestroyEntity(Entity entity);

        /// <summary>
        /// Существует ли сущность 
        /// </summary>
        /// <param name="entity">Сущность</param>
        /// <returns>Да/Нет</returns>
        public abstract bool HasEntity(Entity entity);

        /// <summary>
        /// Возвращает даты сущности
        /// </summary>
        /// <param name="entity">Сущность</param>
        /// <param name="data">Даты сущности</param>
        public abstract void GetEntityData(Entity entity, out EntityType data);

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
            // Only stores the handle; subclasses complete it before touching their arrays so that
            // running jobs never see changes.
            dependency = inputDeps;

            // Returns the input unchanged; this base schedules no work of its own.
            return dependency;
        }
    }
}
