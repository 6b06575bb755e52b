namespace VELTENOR.Entities
{
    /// <summary>
    /// Сущность. Её компоненты хранятся в системах.
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// Id сущности, не добавленной в систему
        /// </summary>
        public const int EmptyId = -1;

        /// <summary>
        /// Id сущности
        /// </summary>
        internal int id = EmptyId;

        /// <summary>
        /// Id сущности (Внутренний)
        /// </summary>
        public int Id { get { return id; } }
    }
}
