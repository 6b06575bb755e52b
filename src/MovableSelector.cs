using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Moves this GameObject towards the selected object
/// </summary>
[DisallowMultipleComponent]
public class MovableSelector : MonoBehaviour
{
    /// <summary>
    /// Speed of object movement
    /// </summary>
    [SerializeField] float pixelPerSecond = 500.0f;

    // Current tracked object (null if already reached)
    private Transform transformToMove;

    /// <summary>
    /// Tracking given gameobject
    /// </summary>
    public void MoveTo(Transform transformToMove)
    {
        this.transformToMove = transformToMove;
    }

    /// <summary>
    /// Moves at most pixelPerSecond * deltaTime per frame and snaps onto the target when the next
    /// step would pass it, then stops tracking.
    /// </summary>
    private void Update()
    {
        if (transformToMove != null)
        {
            Vector3 direction = transformToMove.position - transform.position;

            // Normalize direction but save old magnitude
            float sqrMagnitude = direction.sqrMagnitude;
            // A distance of almost zero counts as arrived, which also avoids normalizing a zero
            // vector.
            if (sqrMagnitude >= float.Epsilon)
            {
                // Calculate position to update by adding speed to current position
                Vector3 posToSetNormalized = transform.position + direction.normalized * pixelPerSecond * Time.deltaTime;

                Vector3 calculatedDirection = transformToMove.position - posToSetNormalized;
                // A step that ends farther from the target than before means it would overshoot.
                if (calculatedDirection.sqrMagnitude > sqrMagnitude)
                {
                    // Set position exactly if we'll gone further
                    posToSetNormalized = transformToMove.position;
                    // We reached target
                    transformToMove = null;
                }

                // Update position
                transform.position = posToSetNormalized;
            }
            else
                transformToMove = null;
        }
    }

    public void OnSelect(BaseEventData data)
    {
        MoveTo(data.selectedObject.transform);
    }

    /// <summary>
    /// Hovering with the pointer selects the hovered object, which in turn moves the selector
    /// through OnSelect.
    /// </summary>
    public void OnPointerEnter(BaseEventData data)
    {
        if (data is PointerEventData)
            EventSystem.current.SetSelectedGameObject((data as PointerEventData).pointerEnter);
    }
}
