/*
 * Maps AnimationState enum members to and from their names, which the static constructor caches
 * once. It also adds Animator.Play extensions that play the state named after the member.
 */
using UnityEngine;

public static class AnimationStates
{
    static string[] names;

    static AnimationStates()
    {
        names = System.Enum.GetNames(typeof(AnimationState));
    }

    public static void Play(this Animator animator, AnimationState state)
    {
        animator.Play(Get(state));
    }

    public static void Play(this Animator animator, AnimationState state, int layer)
    {
        animator.Play(Get(state), layer);
    }

    public static string[] All()
    {
        return names;
    }

    /// <summary>
    /// Indexing by the numeric value needs the enum members to run 0, 1, 2 and so on, matching
    /// GetNames' order by value.
    /// </summary>
    public static string Get(AnimationState key)
    {
        return names[(int)key];
    }

    /// <summary>
    /// A linear scan; any name not found returns AnimationState.Empty.
    /// </summary>
    public static AnimationState Get(string name)
    {
        AnimationState state = AnimationState.Empty;
        for (int i = 0; i < names.Length; ++i)
        {
            if (names[i] == name)
            {
                state = (AnimationState)i;
                break;
            }
        }
        return state;
    }
}
