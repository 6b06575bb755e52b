// Stand-in for Unity.Jobs and UnityEngine.Jobs (Unity job system): jobs run at Schedule on the calling thread.
using System;
using System.Collections.Generic;
using Unity.Jobs;

namespace Unity.Jobs
{
    public interface IJob
    {
        void Execute();
    }

    public interface IJobParallelFor
    {
        void Execute(int index);
    }

    public struct JobHandle
    {
        public void Complete()
        {
        }

        public static JobHandle CombineDependencies(JobHandle job0, JobHandle job1) => default;

        public static JobHandle CombineDependencies(JobHandle job0, JobHandle job1, JobHandle job2) => default;

        public static void ScheduleBatchedJobs()
        {
        }
    }

    public static class IJobExtensions
    {
        /// <summary>
        /// The dependency is not waited on and the handle returned is default, so Complete has
        /// nothing left to wait for.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, JobHandle dependsOn = default) where T : struct, IJob
        {
            jobData.Execute();
            return default;
        }
    }

    public static class IJobParallelForExtensions
    {
        /// <summary>
        /// innerloopBatchCount is ignored and indices run in order from 0, unlike Unity, where
        /// batches may run in any order across worker threads.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount, JobHandle dependsOn = default)
            where T : struct, IJobParallelFor
        {
            for (int i = 0; i < arrayLength; i++)
            {
                jobData.Execute(i);
            }
            return default;
        }
    }
}

namespace UnityEngine.Jobs
{
    public struct TransformAccessArray : IDisposable
    {
        private List<Transform> items;

        public TransformAccessArray(int capacity)
        {
            items = new List<Transform>(capacity);
        }

        public int length => items.Count;

        public Transform this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void Add(Transform transform)
        {
            items.Add(transform);
        }

        public void RemoveAtSwapBack(int index)
        {
            int last = items.Count - 1;
            items[index] = items[last];
            items.RemoveAt(last);
        }

        public void Dispose()
        {
            items = null;
        }
    }

    public struct TransformAccess
    {
        private readonly Transform transform;

        public TransformAccess(Transform transform)
        {
            this.transform = transform;
        }

        public Vector3 localPosition
        {
            get { return transform != null ? transform.localPosition : default; }
            set { if (transform != null) transform.localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return transform != null ? transform.localRotation : default; }
            set { if (transform != null) transform.localRotation = value; }
        }
    }

    public interface IJobParallelForTransform
    {
        void Execute(int index, TransformAccess transform);
    }

    public static class IJobParallelForTransformExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, TransformAccessArray transforms, JobHandle dependsOn = default)
            where T : struct, IJobParallelForTransform
        {
            for (int i = 0; i < transforms.length; i++)
            {
                jobData.Execute(i, new TransformAccess(transforms[i]));
            }
            return default;
        }
    }
}
