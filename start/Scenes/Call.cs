// A persistent call with an argument, as Unity keeps in scene data for a UnityEvent listener such as OnPerkSelected(2).
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// Keeps a target, the name of a public instance method on it, and an argument stored as
    /// invariant-culture text. Invoke finds the method by reflection, converts the text to its
    /// first parameter's type and calls it. To adds a Call to a host and returns its Invoke as a
    /// listener.
    /// </summary>
    public sealed class Call : MonoBehaviour
    {
        public MonoBehaviour target;
        public string method;
        public string argument;

        public void Invoke()
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
            Type type = m.GetParameters()[0].ParameterType;
            // DoNotWrapExceptions lets the handler's own exception surface instead of a
            // TargetInvocationException.
            m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, new[] { Convert.ChangeType(argument, type, CultureInfo.InvariantCulture) }, null);
        }

        public static UnityEngine.Events.UnityAction To(GameObject host, MonoBehaviour target, string method, object argument)
        {
            Call call = host.AddComponent<Call>();
            call.target = target;
            call.method = method;
            call.argument = Convert.ToString(argument, CultureInfo.InvariantCulture);
            return call.Invoke;
        }
    }
}
