using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Простой пул объектов
/// </summary>
/// <typeparam name="T">Тип объекта содержащегося в пуле</typeparam>
public class SimplePool<T> where T : new()
{
    /// <summary>
    /// Объекты пула
    /// </summary>
    private readonly List<T> poolObjects;
    /// <summary>
    /// Первый неактивный объект
    /// </summary>
    private int firstSleepingObjectIndex;

    /// <summary>
    /// Создайт новый пул
    /// </summary>
    /// <param name="initialCount">Начальное кол-во объектов в пуле</param>
    public SimplePool(int initialCount)
    {
        // Active objects always occupy indices 0..firstSleepingObjectIndex-1 and sleeping ones
        // follow; every operation keeps this split.
        poolObjects = new List<T>();

        firstSleepingObjectIndex = 0;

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
    /// Количество активных + неактивных объектов в пуле
    /// </summary>
    public int Capacity
    {
        get { return poolObjects.Count; }
    }

    /// <summary>
    /// Доступность объектов для выдачи
    /// </summary>
    public bool IsObjectAvailable
    {
        get { return firstSleepingObjectIndex < Capacity; }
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
        // When all objects are active the pool grows by exactly one, so capacity rises one step at
        // a time under load.
        if (!IsObjectAvailable)
            IncCapacity(1);

        T obj = poolObjects[firstSleepingObjectIndex];
        // Handing out never moves objects; it only moves the boundary one place to the right.
        firstSleepingObjectIndex++;

        return obj;
    }

    /// <summary>
    /// Вернуть объект в пул
    /// </summary>
    /// <param name="obj">Объект</param>
    public void Release(T obj)
    {
        SetToSleep(obj);
    }

    /// <summary>
    /// Вернуть объект в пул
    /// </summary>
    /// <param name="index">Индекс объекта</param>
    public void Release(int index)
    {
        // A negative index, such as IndexOf's -1 for an unknown object, is ignored.
        if (index >= 0)
            SetToSleep(index);
    }

    /// <summary>
    /// Вернуть все объекты пула
    /// </summary>
    public void ReleaseAll()
    {
        // Walks from the top down so that each swap moves an already-handled active object, never
        // one still to visit.
        for (int i = Count - 1; i >= 0; i--)
            SetToSleep(i);
    }

    /// <summary>
    /// Увеличить количество объектов в пуле
    /// </summary>
    /// <param name="increment"></param>
    public void IncCapacity(int increment)
    {
        Create(increment);
    }

    /// <summary>
    /// Уменьшить количество объектов в пуле
    /// </summary>
    /// <param name="decrement"></param>
    public void DecCapacity(int decrement)
    {
        // Removes objects from the end of the list, which may include active ones; a decrement
        // larger than Capacity removes everything.
        int startIndex = Mathf.Max(0, Capacity - decrement);

        // ToList takes a copy first, because Kill edits the list being walked.
        foreach (T obj in poolObjects.Skip(startIndex).ToList())
            Kill(obj);
    }

    /// <summary>
    /// Уничтожить объект навсегда
    /// </summary>
    /// <param name="obj"></param>
    private void Kill(T obj)
    {
        // The object is first put to sleep so that removing it cannot leave a hole in the active
        // range.
        SetToSleep(obj);
        poolObjects.Remove(obj);
    }

    /// <summary>
    /// Создать объекты
    /// </summary>
    /// <param name="count">Кол-во объектов</param>
    private void Create(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var newObject = new T();
            poolObjects.Add(newObject);
        }
    }

    /// <summary>
    /// Сделать объект неактивным в пуле
    /// </summary>
    /// <param name="obj">Объект</param>
    private void SetToSleep(T obj)
    {
        // IndexOf matches by Equals, so with value types or equal objects the first match is the
        // one put to sleep.
        int index = poolObjects.IndexOf(obj);
        SetToSleep(index);
    }

    /// <summary>
    /// Сделать объект неактивным в пуле
    /// </summary>
    /// <param name="index">Индекс объекта</param>
    private void SetToSleep(int index)
    {
        // An index that is already sleeping, or out of range above the boundary, is left alone, so
        // releasing twice does nothing.
        if (index >= 0 && index < firstSleepingObjectIndex)
        {
            int lastActiveIndex = firstSleepingObjectIndex - 1;

            // The last active object fills the freed slot; for example, with 5 active, releasing
            // index 1 swaps it with index 4 and the count becomes 4.
            SwapObjects(lastActiveIndex, index);
            firstSleepingObjectIndex--;
        }
    }

    /// <summary>
    /// Поменять объекты местами
    /// </summary>
    /// <param name="index1">Первый объект</param>
    /// <param name="index2">Второй объект</param>
    private void SwapObjects(int index1, int index2)
    {
        T tmp = poolObjects[index1];
        poolObjects[index1] = poolObjects[index2];
        poolObjects[index2] = tmp;
    }
}
