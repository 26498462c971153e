/*
 * Makes the attached Image ignore clicks on pixels with alpha below AlphaThreshold.
 */
using UnityEngine;
using UnityEngine.UI;

namespace cyberio {
public class AlphaButton : MonoBehaviour {
    public float AlphaThreshold = 0.1f;

    void Start()
    {
        GetComponent <Image> ().alphaHitTestMinimumThreshold = AlphaThreshold;
    }
}
}
