/*
 * Fills the background with a two-color gradient quad placed just in front of the main camera's
 * far plane. UpdateGradient pushes the game manager's two background colors through a property
 * block, leaving the shared material unchanged, while the aspect check sizes the quad once at
 * Start.
 */
using UnityEngine;
using DigIt;

public class GradientSprite : MonoBehaviour
{
	public static GradientSprite instance;
	public MeshRenderer canvasRenderer;
	public RectTransform rectTransform;
	public Color topColor;
	public Color bottomColor;

	float aspect;

	Camera cam;
	MaterialPropertyBlock block;

	void Awake() {
		instance = this;
		canvasRenderer = transform.GetComponent<MeshRenderer>();
		cam = Camera.main;
	}
		
	// Use this for initialization
	void Start() {
		aspect = 0f;
		UpdateCameraAspect();
	}

	public void UpdateGradient() {
        block = new MaterialPropertyBlock();
        block.SetColor("_TopColor", GameManager.instance.backgroundColor1);
        block.SetColor("_BottomColor", GameManager.instance.backgroundColor2);
        canvasRenderer.SetPropertyBlock(block);
	}
	
	// Update is called once per frame
	void Update() {
	}

	void UpdateCameraAspect() {
		float a = cam.aspect;
		// The clamped value, capped at 0.5625, only decides whether to recompute; the scale itself
		// uses the camera's unclamped aspect.
		a = Mathf.Min(a, 0.5625f);
		if (aspect == a) return;
		aspect = a;
		transform.localPosition = Vector3.forward * (Camera.main.farClipPlane - 1f);
		float frustumHeight = 2.0f * transform.localPosition.z * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
		float frustumWidth = frustumHeight * Camera.main.aspect;
		// Width divided by aspect gives back the frustum height, so the quad spans the full view
		// at that depth.
		float unitsPerPixel = frustumWidth / Camera.main.aspect;
		transform.localScale = new Vector3(frustumWidth, unitsPerPixel, 1);
	}
}
