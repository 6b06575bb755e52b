using UnityEngine;

public class TargetObjectFollower : MonoBehaviour
{
    /// <summary>
    /// Цель, за которой следует этот объект
    /// </summary>
    public Transform target;
    /// <summary>
    /// Следовать позиции цели
    /// </summary>
    [SerializeField]
    private bool trackPosition = true;
    /// <summary>
    /// Смещение позиции
    /// </summary>
    [SerializeField]
    private Vector3 positionOffset = Vector3.zero;
    /// <summary>
    /// Следовать углу поворота цели
    /// </summary>
    [SerializeField]
    private bool trackRotation = true;


    /// <summary>
    /// With no target nothing changes, so the object keeps its last pose.
    /// </summary>
    private void Update()
    {
        if (target != null)
        {
            // The offset is in world space and does not turn with the target's rotation.
            if (trackPosition)
                transform.position = target.position + positionOffset;

            if (trackRotation)
                transform.rotation = target.rotation;
        }
    }
}
