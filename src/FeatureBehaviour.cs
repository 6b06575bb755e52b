/*
 * Deactivates its GameObject at Start based on feature support. With not false it hides when the
 * feature is unsupported; with not true, when the feature is supported.
 */
using UnityEngine;

public class FeatureBehaviour : MonoBehaviour
{
    [Tooltip("If not checked then if feature supported - disable game object")]
    [SerializeField]
    bool not;
    [SerializeField]
    FeatureType feature;

    void Start()
    {
        bool isSupported = FeatureTools.IsSupported(feature);
        if (not == false)
            isSupported = !isSupported;

        if (isSupported)
            gameObject.SetActive(false);
    }    
}
