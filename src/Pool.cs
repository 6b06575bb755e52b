using System;
using System.Collections.Generic;

/// <summary>
/// Пул объектов, создаваемых и возвращаемых через обработчики
/// </summary>
/// <typeparam name="T">Тип объекта содержащегося в пуле</typeparam>
public class Pool<T> where T : class
{
    /// <summary>
    /// Объекты пула
    /// </summary>
    private readonly List<T> poolObjects;
    /// <summary>
    /// Первый неактивный объект
    /// </summary>
    private int firstSleepingObjectIndex;

    private readonly Func<T> create;
    /// <summary>
    /// Kept for the objects' end of life; nothing in the game shrinks a pool.
    /// </summary>
    private readonly Action<T> destroy;
    private readonly Action<T> onGetObject;
    private readonly Action<T> onReleaseObject;

    /// <summary>
    /// Создайт новый пул
    /// </summary>
    /// <param name="initialCount">Начальное кол-во объектов в пуле</param>
    public Pool(int initialCount, Func<T> create, Action<T> destroy, Action<T> onGetObject, Action<T> onReleaseObject)
    {
        // Active objects always occupy indices 0..firstSleepingObjectIndex-1 and sleeping ones
        // follow, as in SimplePool.
        poolObjects = new List<T>();
        firstSleepingObjectIndex = 0;

        this.create = create;
        this.destroy = destroy;
        this.onGetObject = onGetObject;
        this.onReleaseObject = onReleaseObject;

        Create(initialCount);
    }

    /// <summary>
    /// Активное количество объектов в пуле
    /// </summary>
    public int Count
    {
        get { return firstSleepingObjectIndex; }
    }

    /// <summary>
    /// Получить объект из пула
    /// </summary>
    /// <param name="key">Ключ поиска объекта</param>
    public T this[int key]
    {
        get { return poolObjects[key]; }
    }

    /// <summary>
    /// Получить новый объект
    /// </summary>
    public T GetNewObject()
    {
        if (firstSleepingObjectIndex >= poolObjects.Count)
            Create(1);

        T obj = poolObjects[firstSleepingObjectIndex];
        // The boundary moves before the handler runs, so a handler that releases the object
        // finds it active.
        firstSleepingObjectIndex++;
        onGetObject?.Invoke(obj);

        return obj;
    }

    /// <summary>
    /// Вернуть объект в пул
    /// </summary>
    /// <param name="obj">Объект</param>
    public void Release(T obj)
    {
        SetToSleep(poolObjects.IndexOf(obj));
    }

    /// <summary>
    /// Вернуть все объекты пула
    /// </summary>
    public void ReleaseAll()
    {
        while (firstSleepingObjectIndex > 0)
            SetToSleep(firstSleepingObjectIndex - 1);
    }

    /// <summary>
    /// Создать объекты; новые объекты спят
    /// </summary>
    /// <param name="count">Кол-во объектов</param>
    private void Create(int count)
    {
        for (int i = 0; i < count; i++)
        {
            T newObject = create();
            poolObjects.Add(newObject);
            onReleaseObject?.Invoke(newObject);
        }
    }

    /// <summary>
    /// Сделать объект неактивным в пуле
    /// </summary>
    /// <param name="index">Индекс объекта</param>
    private void SetToSleep(int index)
    {
        // Unknown (-1) or already sleeping objects are left alone, so releasing twice does nothing.
        if (index >= 0 && index < firstSleepingObjectIndex)
        {
            int lastActiveIndex = firstSleepingObjectIndex - 1;
            T obj = poolObjects[index];

            // The last active object fills the freed slot.
            poolObjects[index] = poolObjects[lastActiveIndex];
            poolObjects[lastActiveIndex] = obj;
            firstSleepingObjectIndex--;

            // The handler runs after the object left the active range, so a handler that releases
            // it again does nothing.
            onReleaseObject?.Invoke(obj);
        }
    }
}
