/*
 * Sets the camera's orthographic size every frame to half the screen height over 100, so a
 * 720-pixel screen gives 3.6; Awake also caches the Mesh child and the aspect ratios.
 */
using UnityEngine;

public class ViewCameraSizing : MonoBehaviour
{
    const float DEFAULT_WIDTH = 1280.0f;
    const float DEFAULT_HEIGHT = 720.0f;

    Camera viewCamera;
    GameObject Quad;
    
    float CameraAspect;
    float QuadAspect;

    void Awake()
    {
        viewCamera = GetComponent<Camera>();
        Quad = transform.FindChild("Mesh").gameObject;

        CameraAspect = (float)Screen.height / (float)Screen.width;
        QuadAspect = 9.0f / 16.0f;
    }

    void Update()
    {
        viewCamera.orthographicSize = (float)Screen.height / 2 / 100;
    }
}
