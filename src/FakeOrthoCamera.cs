/*
 * Forces orthographic transparency sorting and no depth texture on the attached camera, then
 * removes itself once playing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FakeOrthoCamera : MonoBehaviour
{
    void Awake()
    {
        Camera cam = GetComponent<Camera>();
        if (cam != null)
        {
            cam.transparencySortMode = TransparencySortMode.Orthographic;
            cam.depthTextureMode = DepthTextureMode.None;
        }

        if (Application.isPlaying) Destroy(this);
    }
}
