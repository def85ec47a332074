/*
 * Moves an orthographic camera toward a world-space target point and eases its view size toward a
 * requested base size and zoom factor. Other code reaches it through the static instance, sets
 * target directly, and calls SetOrthoSize or SetZoomScale. LateUpdate applies position and size
 * each frame, then tells the multiplayer manager that the camera has moved.
 */
using UnityEngine;

public class Camera2DFollow : MonoBehaviour
{
	public static Camera2DFollow instance;

    public Vector3 target;
    public float damping = 1;
    public float lookAheadFactor = 3;
    public float lookAheadReturnSpeed = 0.5f;
    public float lookAheadMoveThreshold = 0.1f;

    private float m_OffsetZ;
    private Vector3 m_LastTargetPosition;
    private Vector3 m_CurrentVelocity;
    private Vector3 m_LookAheadPos;

    //zoom in out
    private float targetOrthoSize;
    private float currentOrthoSize;
    private float targetZoomScale;
    private float currentZoomScale;
    private float zoomScaleTime;
    private float zoomScaleTimeElapsed;

    private Camera camera;

	void Awake()
	{
		instance = this;
	}

    // Use this for initialization
    private void Start()
    {
        m_LastTargetPosition = target;
        m_OffsetZ = (transform.position - target).z;
        camera = GetComponent<Camera>();
        // The base size starts at the camera's current size, so the view stays unchanged until
        // SetOrthoSize asks for another size.
        currentOrthoSize = targetOrthoSize = camera.orthographicSize;
        targetZoomScale = currentZoomScale = 1;
        // Detaching here means a parent's later motion no longer carries the camera.
        transform.parent = null;
    }

    public void SetZoomScale(float scale, float time)
    {
        this.targetZoomScale = scale;
        this.zoomScaleTime = time;
        this.zoomScaleTimeElapsed = 0;
    }

    public void SetOrthoSize(float size)
    {
        this.targetOrthoSize = size;
    }


    // Update is called once per frame
    private void LateUpdate()
    {
        // Each frame covers 20% of the remaining gap: a 10-unit gap becomes 8, then 6.4.
        var targetPos = Vector2.Lerp(transform.position, target, 0.2f);
        var z = transform.position.z;
        transform.position = targetPos;
        // Assigning the Vector2 zeroes z, so the saved depth is put back.
        transform.position = new Vector3(transform.position.x, transform.position.y, z);

        // Since the transform is modified by the camera script, we need to ensure the networkView still gets updated after all
        // camera updates have been performed.
        if (MultiplayerManagerEnhanced.instance != null) { MultiplayerManagerEnhanced.instance.AfterCameraUpdate(); }

        //update orthosize with damping
        float orthoSizeVelocity = 0;
        currentOrthoSize = Mathf.SmoothDamp(currentOrthoSize, targetOrthoSize, ref orthoSizeVelocity, 0.05f);
        float zoomScaleVelocity = 0;
        currentZoomScale = Mathf.SmoothDamp(currentZoomScale, targetZoomScale, ref zoomScaleVelocity, 0.05f);
        float scale = currentOrthoSize * currentZoomScale;

		camera.orthographicSize = GetOrthoSize(scale);
    }

    
    private float GetOrthoSize(float size)
    {
        // Treats size as the half-diagonal of the view. For example, with aspect 4/3, sqrt(1 +
        // 16/9) = 5/3, so size 5 gives a half-height of 3 and a half-width of 4.
        return Mathf.Sqrt(size * size / (1 + camera.aspect * camera.aspect));
    }
}
