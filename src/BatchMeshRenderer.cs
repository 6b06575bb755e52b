/*
 * Draws many copies of one mesh, each with its own colour. Every slot in batchCount arrays of
 * batchSize holds a transform matrix and its own MaterialPropertyBlock. Add fills slots in order
 * and returns a flat index. SetPosition, GetPosition and SetColor map that index back through
 * ConvertIndex. Draw issues one Graphics.DrawMesh call per filled slot to the main camera.
 */
using UnityEngine;

public class BatchMeshRenderer : IMeshRenderer
{
    private static readonly int parameterColorID = Shader.PropertyToID("_Color");

    private readonly MeshRendererInitInfo info;
    private readonly MaterialPropertyBlock[][] propertyBlocks;
    private readonly Matrix4x4[][] matrices;
    private readonly Quaternion rotation;

    private int count = 0;

    public BatchMeshRenderer(MeshRendererInitInfo info)
    {
        this.info = info;

        rotation = Quaternion.Euler(info.rotation);

        propertyBlocks = new MaterialPropertyBlock[info.batchCount][];
        matrices = new Matrix4x4[info.batchCount][];

        for (int i = 0; i < info.batchCount; i++)
        {
            propertyBlocks[i] = new MaterialPropertyBlock[info.batchSize];
            matrices[i] = new Matrix4x4[info.batchSize];

            for (int p = 0; p < info.batchSize; p++)
                propertyBlocks[i][p] = new MaterialPropertyBlock();
        }
    }

    /// <summary>
    /// Slots are never freed or reused; after batchCount × batchSize adds, the next index falls
    /// outside the arrays.
    /// </summary>
    public int Add(Vector3 position)
    {
        Matrix4x4 matrix = new Matrix4x4();
        matrix.SetTRS(position, rotation, Vector3.one);

        ConvertIndex(count, out int arrayIndex, out int arrayElementIndex);
        matrices[arrayIndex][arrayElementIndex] = matrix;

        count++;

        return count - 1;
    }

    public void SetPosition(int index, Vector3 position)
    {
        ConvertIndex(index, out int arrayIndex, out int arrayElementIndex);

        // Matrix4x4 is a struct, so the copy is edited and written back; only the translation
        // column changes, keeping rotation and unit scale.
        Matrix4x4 matrix = matrices[arrayIndex][arrayElementIndex];

        matrix[0, 3] = position.x;
        matrix[1, 3] = position.y;
        matrix[2, 3] = position.z;

        matrices[arrayIndex][arrayElementIndex] = matrix;
    }

    public Vector3 GetPosition(int index)
    {
        ConvertIndex(index, out int arrayIndex, out int arrayElementIndex);
        Matrix4x4 matrix = matrices[arrayIndex][arrayElementIndex];
        return new Vector3(matrix[0, 3], matrix[1, 3], matrix[2, 3]);
    }

    public void SetColor(int index, Color color)
    {
        ConvertIndex(index, out int arrayIndex, out int arrayElementIndex);

        propertyBlocks[arrayIndex][arrayElementIndex].SetColor(parameterColorID, color);
    }

    public void Draw()
    {
        // Worked example with batchSize 10: count 25 gives (2, 5), so arrays 0 and 1 draw 10 each
        // and array 2 draws 5; count 20 gives (2, 0), which becomes 2 full arrays; count 0 draws
        // nothing.
        ConvertIndex(count, out int arrayIndex, out int arrayElementIndex);
        arrayIndex++;

        if (arrayElementIndex == 0)
        {
            arrayIndex--;
            arrayElementIndex = info.batchSize; // Заполнен
        }

        Camera camera = Camera.main;

        for (int i = 0; i < arrayIndex; i++)
        {
            int p_max = i == arrayIndex - 1 ? arrayElementIndex : info.batchSize;

            for (int p = 0; p < p_max; p++)
            { 
                Graphics.DrawMesh(
                    info.mesh,
                    matrices[i][p],
                    info.material,
                    0,
                    camera,
                    0,
                    propertyBlocks[i][p],
                    info.shadowCastingMode,
                    info.receiveShadows);
            }
        }
    }

    /// <summary>
    /// Конвертировать индекс
    /// </summary>
    /// <param name="index">Индекс</param>
    /// <param name="arrayIndex">Индекс массива</param>
    /// <param name="arrayElementIndex">Индекс элемента в массиве</param>
    private void ConvertIndex(int index, out int arrayIndex, out int arrayElementIndex)
    {
        // Splits a flat index into array and slot, e.g. index 25 with batchSize 10 gives array 2,
        // slot 5.
        arrayIndex = index / info.batchSize;
        arrayElementIndex = index - arrayIndex * info.batchSize;
    }
}
