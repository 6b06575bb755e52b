// The game scene's config assets: arsenal markers.
using UnityEngine;

namespace Start.Scenes
{
    internal static class Configs
    {
        public static object[] ArsenalMarkers(int count)
        {
            var markers = new object[count];
            for (int n = 0; n < count; n++)
            {
                var positions = new Vector2[n + 1];
                float step = Mathf.Min(0.6f, 4.2f / n); // past eight weapons the fan closes round the centre, open below past a hero's reach (1) of the start points
                for (int i = 0; i <= n; i++)
                {
                    float angle = (i - n * 0.5f) * step;
                    positions[i] = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * 3f;
                }
                markers[n] = Make.Item(typeof(ArsenalManager), "markers", "positions", positions);
            }
            return markers;
        }
    }
}
