/*
 * Sets the RawImage texture to point filtering when the screen width divides by 640 and the height
 * by 360, and to bilinear otherwise.
 */
using UnityEngine;

public class SetScreenFilter : MonoBehaviour {
	
    UnityEngine.UI.RawImage m_rawImage;
    void Awake()
    {
        m_rawImage = GetComponent<UnityEngine.UI.RawImage>();
        if (Screen.width % 640 != 0 || Screen.height % 360 != 0)
        {
            m_rawImage.texture.filterMode = FilterMode.Bilinear;
        }
        else
        {
            m_rawImage.texture.filterMode = FilterMode.Point;
        }
    }
	// Update is called once per frame
	void Update () {
	
	}
}
