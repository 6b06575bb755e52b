namespace VELTENOR.Entities
{
    /// <summary>
    /// Массив сущностей
    /// </summary>
    public class EntityArray
    {
        /// <summary>
        /// Сущности
        /// </summary>
        private Entity[] entities;
        /// <summary>
        /// Количество заянятых сущностей
        /// </summary>
        private int count;
        /// <summary>
        /// Способность массива
        /// </summary>
        private int capacity;
        /// <summary>
        /// Доступное количество сущностей
        /// </summary>
        public int Count { get { return count; } }

        public EntityArray(int capacity)
        {
            count = 0;
            this.capacity = capacity;

            entities = new Entity[capacity];
        }

        /// <summary>
        /// Создает сущность
        /// </summary>
        /// <param name="entity">Сущность</param>
        public void CreateEntity(Entity entity)
        {
            // An entity that already has an id is ignored, so it cannot be added twice.
            if (entity.id < 0)
            {
                entity.id = count;
                entities[count] = entity;

                count++;
            }
        }

        /// <summary>
        /// Уничтожает сущность
        /// </summary>
        /// <param name="entity">Сущность</param>
        public void DestroyEntity(Entity entity)
        {
            // Swap-remove: the last entity takes the freed slot and its id is rewritten, so
            // component arrays must be removed with the same swap to stay aligned.
            entities[entity.id] = entities[count - 1];
            entities[entity.id].id = entity.id;
            // When the removed entity is the last one, this clears the slot just written, and the
            // id is reset to -1 below.
            entities[count - 1] = null;

            count--;

            entity.id = Entity.EmptyId;
        }

        /// <summary>
        /// Существует ли в этом массиве сущность
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool HasEntity(Entity entity)
        {
            // The reference check rejects an entity whose id happens to point into this array but
            // belongs elsewhere.
            if (entity.id >= 0 && entity.id < count && entities[entity.id] == entity)
                return true;

            return false;
        }

        /// <summary>
        /// Чистит массив
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < count; i++)
            {
                // Resets ids so that the entities can be created again later.
                entities[i].id = Entity.EmptyId;
                entities[i] = null;
            }

            count = 0;
        }

        /// <summary>
        /// Высвобождает ресурсы
        /// </summary>
        public void Dispose()
        {
            Clear();
        }

        ~EntityArray() => Dispose();
    }
}
