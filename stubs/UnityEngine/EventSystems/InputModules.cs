// Stand-in for UnityEngine.EventSystems (Unity UI): UIBehaviour and the input modules that turn axes and buttons into UI events.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class BaseInput : UIBehaviour
    {
        public virtual float GetAxisRaw(string axisName) => Input.GetAxisRaw(axisName);

        public virtual bool GetButtonDown(string buttonName) => Input.GetButtonDown(buttonName);
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        protected BaseInput m_InputOverride;
        BaseInput defaultInput;

        public BaseInput input
        {
            get
            {
                if (m_InputOverride != null)
                {
                    return m_InputOverride;
                }
                if (defaultInput == null)
                {
                    defaultInput = GetComponent<BaseInput>() ?? gameObject.AddComponent<BaseInput>();
                }
                return defaultInput;
            }
        }

        protected EventSystem eventSystem => GetComponent<EventSystem>();

        public abstract void Process();

        protected BaseEventData GetBaseEventData() => new BaseEventData(eventSystem);

        protected AxisEventData GetAxisEventData(float x, float y, float deadZone)
        {
            var data = new AxisEventData(eventSystem) { moveVector = new Vector2(x, y), moveDir = MoveDirection.None };
            if (new Vector2(x, y).sqrMagnitude >= deadZone * deadZone)
            {
                if (Mathf.Abs(x) > Mathf.Abs(y))
                {
                    data.moveDir = x > 0 ? MoveDirection.Right : MoveDirection.Left;
                }
                else
                {
                    data.moveDir = y > 0 ? MoveDirection.Up : MoveDirection.Down;
                }
            }
            return data;
        }
    }

    public class StandaloneInputModule : BaseInputModule
    {
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";
        public string submitButton = "Submit";
        public float inputActionsPerSecond = 10f;
        public float repeatDelay = 0.5f;

        float prevActionTime;
        Vector2 lastMoveVector;
        int consecutiveMoveCount;

        /// <summary>
        /// Only update, move and submit events are sent; Unity's module also handles the mouse,
        /// touch and the cancel button.
        /// </summary>
        public override void Process()
        {
            // Since used is never set in these stubs, the move and submit steps always run, where
            // in Unity a handler calling Use() would skip them.
            bool used = SendUpdateEventToSelectedObject();
            if (eventSystem.sendNavigationEvents)
            {
                if (!used)
                {
                    used |= SendMoveEventToSelectedObject();
                }
                if (!used)
                {
                    SendSubmitEventToSelectedObject();
                }
            }
        }

        protected bool SendUpdateEventToSelectedObject()
        {
            var selected = eventSystem.currentSelectedGameObject;
            if (selected == null)
            {
                return false;
            }
            var data = GetBaseEventData();
            ExecuteEvents.Execute(selected, data, ExecuteEvents.updateSelectedHandler);
            return data.used;
        }

        protected bool SendMoveEventToSelectedObject()
        {
            float now = Time.unscaledTime;
            var move = new Vector2(input.GetAxisRaw(horizontalAxis), input.GetAxisRaw(verticalAxis));
            if (Mathf.Approximately(move.x, 0f) && Mathf.Approximately(move.y, 0f))
            {
                consecutiveMoveCount = 0;
                return false;
            }
            bool sameDirection = Vector2.Dot(move, lastMoveVector) > 0f;
            float wait = sameDirection && consecutiveMoveCount == 1 ? repeatDelay : 1f / inputActionsPerSecond;
            if (sameDirection && consecutiveMoveCount > 0 && now <= prevActionTime + wait)
            {
                return false;
            }
            var data = GetAxisEventData(move.x, move.y, 0.6f);
            if (data.moveDir == MoveDirection.None)
            {
                consecutiveMoveCount = 0;
                return false;
            }
            ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, data, ExecuteEvents.moveHandler);
            consecutiveMoveCount = sameDirection ? consecutiveMoveCount + 1 : 1;
            prevActionTime = now;
            lastMoveVector = move;
            return data.used;
        }

        protected bool SendSubmitEventToSelectedObject()
        {
            var selected = eventSystem.currentSelectedGameObject;
            if (selected == null)
            {
                return false;
            }
            var data = GetBaseEventData();
            if (input.GetButtonDown(submitButton))
            {
                ExecuteEvents.Execute(selected, data, ExecuteEvents.submitHandler);
            }
            return data.used;
        }
    }
}
