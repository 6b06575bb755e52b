/*
 * Asset holding an ordered list of badge sprites; GetIcon takes a 1-based badge number, so 1
 * returns sprites[0], and anything outside 1..Count returns null.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "BadgeIconSettings", menuName = "Settings/BadgeIconSettings")]
public class BadgeIconSettings : ScriptableObject
{
    public List<Sprite> sprites = new List<Sprite>();

    public Sprite GetIcon(int badge)
    {
        if (badge > 0 && badge <= sprites.Count)
        {
            return sprites[badge - 1];
        }

        return null;
    }
}
