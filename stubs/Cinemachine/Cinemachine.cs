// Stand-in for Cinemachine (camera rig): virtual cameras, brain and target groups that keep what is set; nothing is rendered.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
    }

    public abstract class CinemachineComponentBase : MonoBehaviour
    {
    }

    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
    }

    public class CinemachineVirtualCamera : MonoBehaviour, ICinemachineCamera
    {
        internal static readonly List<CinemachineVirtualCamera> enabledCameras = new List<CinemachineVirtualCamera>();

        static CinemachineVirtualCamera()
        {
            EngineLoop.Resetting += enabledCameras.Clear;
        }

        public int Priority = 10;
        public Transform Follow;
        public Transform LookAt;

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            return GetComponentInChildren<T>();
        }

        private void OnEnable()
        {
            enabledCameras.Remove(this);
            enabledCameras.Add(this);
        }

        private void OnDisable()
        {
            enabledCameras.Remove(this);
        }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public class VcamActivatedEvent
        {
            private readonly List<Action<ICinemachineCamera, ICinemachineCamera>> listeners = new List<Action<ICinemachineCamera, ICinemachineCamera>>();

            public void AddListener(Action<ICinemachineCamera, ICinemachineCamera> call) => listeners.Add(call);

            public void Invoke(ICinemachineCamera incoming, ICinemachineCamera outgoing)
            {
                foreach (var call in listeners.ToArray())
                {
                    call(incoming, outgoing);
                }
            }
        }

        public VcamActivatedEvent m_CameraActivatedEvent = new VcamActivatedEvent();

        private ICinemachineCamera lastActive;

        // The live camera: of the virtual cameras on layers that the brain's own camera renders, the last enabled of top priority.
        public ICinemachineCamera ActiveVirtualCamera
        {
            get
            {
                Camera output = GetComponent<Camera>();
                CinemachineVirtualCamera best = null;
                foreach (var vcam in CinemachineVirtualCamera.enabledCameras)
                {
                    if (vcam != null && vcam.isActiveAndEnabled && (output == null || (output.cullingMask & (1 << vcam.gameObject.layer)) != 0)
                        && (best == null || vcam.Priority >= best.Priority))
                    {
                        best = vcam;
                    }
                }
                return best;
            }
        }

        /// <summary>
        /// Switches here are instant, with no blend, whereas Cinemachine's brain blends by default.
        /// The activated event fires on the first LateUpdate that finds a different live camera.
        /// </summary>
        private void LateUpdate()
        {
            ICinemachineCamera active = ActiveVirtualCamera;
            if (active != null && !ReferenceEquals(active, lastActive))
            {
                ICinemachineCamera outgoing = lastActive;
                lastActive = active;
                m_CameraActivatedEvent.Invoke(active, outgoing);
            }
        }
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];

        private void LateUpdate()
        {
            bool any = false;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            foreach (var member in m_Targets)
            {
                if (member.target == null || member.weight <= 0f)
                {
                    continue;
                }
                Vector3 p = member.target.position, r = new Vector3(member.radius, member.radius, member.radius);
                min = any ? Vector3.Min(min, p - r) : p - r;
                max = any ? Vector3.Max(max, p + r) : p + r;
                any = true;
            }
            if (any)
            {
                transform.position = (min + max) * 0.5f;
            }
        }
    }
}
