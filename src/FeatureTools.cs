/// <summary>
/// Checks whether a FeatureType flag set is supported. It returns false if the set shares a bit
/// with any of the nine flags tested below. It returns true otherwise, including for zero.
/// </summary>
public static class FeatureTools {

	public static bool IsSupported(FeatureType feature)
    {
        if ((feature & FeatureType.Cheats) != 0)
            return false;
        if ((feature & FeatureType.ShowVersion) != 0)
            return false;
        if ((feature & FeatureType.HiFont) != 0)
            return false;
        if ((feature & FeatureType.TouchInput) != 0)
            return false;
        if ((feature & FeatureType.Leaderboards) != 0)
            return false;
        if ((feature & FeatureType.Vibration) != 0)
            return false;
        if ((feature & FeatureType.Streaming) != 0)
            return false;
        if ((feature & FeatureType.ScenesStripping) != 0)
            return false;
        if ((feature & FeatureType.MobileInput) != 0)
            return false;

        return true;
    }
}
