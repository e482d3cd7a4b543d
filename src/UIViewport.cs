using UnityEngine;

/// <summary>
/// Attaching this script to a camera will make it have the specified viewport rectangle by calculating
/// the appropriate camera.rect values so that the camera can remain as close to the specified values as possible,
/// while maintaining the aspect ratio.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		// The bottom marker gives the rect's y because screen y grows upward. With a 1000 px wide
		// screen, tl.x 200 and br.x 700 give x 0.2 and width 0.5.
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			Rect rect = new Rect(
				tl.x / Screen.width,
				br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height);

			// Scaling by the rect height keeps world units per pixel the same as a full-screen
			// camera of size fullSize.
			float size = fullSize * rect.height;

			// Assigns only on change, since this runs every frame.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
