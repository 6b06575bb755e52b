/*
 * Draws many copies of one mesh with GPU instancing. Matrices and colours sit in batchCount arrays
 * of batchSize. Draw issues one Graphics.DrawMeshInstanced call per used batch, each with that
 * batch's MaterialPropertyBlock. Add, SetPosition, GetPosition and SetColor address slots by the
 * flat index Add returns, mapped through ConvertIndex.
 */
using UnityEngine;

public sealed class InstancingMeshRenderer : IMeshRenderer
{
    private readonly static int parameterColorID = Shader.PropertyToID("_Color");

    private readonly MeshRendererInitInfo info;
    private readonly MaterialPropertyBlock[] propertyBlocks;
    private readonly Matrix4x4[][] matrices;
    private readonly Vector4[][] colors;
    private readonly Quaternion rotation;

    private int count = 0;
    /// <summary>
    /// Per-batch dirty flags, set by SetColor and cleared in Draw, so a batch's colour array is
    /// uploaded only after it changes.
    /// </summary>
    private bool[] colorsChanged;

    public InstancingMeshRenderer(MeshRendererInitInfo info)
    {
        this.info = info;

        rotation = Quaternion.Euler(info.rotation);

        propertyBlocks = new MaterialPropertyBlock[info.batchCount];
        matrices = new Matrix4x4[info.batchCount][];
        colors = new Vector4[info.batchCount][];
        colorsChanged = new bool[info.batchCount];

        for (int i = 0; i < info.batchCount; i++)
        {
            propertyBlocks[i] = new MaterialPropertyBlock();
            matrices[i] = new Matrix4x4[info.batchSize];
            colors[i] = new Vector4[info.batchSize];

            // Colours default to white; a batch's array reaches its property block only once
            // SetColor marks that batch.
            for (int p = 0; p < info.batchSize; p++)
                colors[i][p] = Color.white;
        }
    }

    /// <summary>
    /// No capacity check: adds past batchCount × batchSize index outside the arrays.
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

        // Matrix4x4 is a struct, so it is edited as a copy and written back; only the translation
        // column changes.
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

        colors[arrayIndex][arrayElementIndex] = color;
        colorsChanged[arrayIndex] = true;
    }

    public void Draw()
    {
        // Same count-to-batches mapping as BatchMeshRenderer: with batchSize 10, count 25 draws
        // batches of 10, 10 and 5, and count 20 draws two full batches.
        ConvertIndex(count, out int arrayIndex, out int arrayElementIndex);
        arrayIndex++;

        if (arrayElementIndex == 0)
        {
            arrayIndex--;
            arrayElementIndex = info.batchSize; // Заполнен
        }

        for (int i = 0; i < arrayIndex; i++)
        {
            if (colorsChanged[i])
            {
                colorsChanged[i] = false;
                propertyBlocks[i].SetVectorArray(parameterColorID, colors[i]);
            }

            // DrawMeshInstanced draws only the first drawIndex matrices of the batch; Unity caps
            // one call at 1023 instances, which bounds batchSize.
            int drawIndex = i == arrayIndex - 1 ? arrayElementIndex : info.batchSize;

            Graphics.DrawMeshInstanced(
                info.mesh,
                0,
                info.material,
                matrices[i],
                drawIndex,
                propertyBlocks[i],
                info.shadowCastingMode,
                info.receiveShadows);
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
        arrayIndex = index / info.batchSize;
        arrayElementIndex = index - arrayIndex * info.batchSize;
    }
}
