/*
 * Shows a live mech preview inside a UI image. CreatePreview activates the preview object and
 * finds its preview component and child camera. ApplyTexture then has that camera render into a
 * new texture sized from the target rect and shows the texture in the raw image.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerPlayerSlot : MonoBehaviour 
{
	public Transform worldRoot;
	public RectTransform targetRectTransform;
	public RawImage targetImage;

	public GameObject previewObject;
	[HideInInspector]
	public DummyMechPreview preview;

	private Camera targetCamera;

	public void CreatePreview( MechProfile mechProfile )
	{
		CreatePreview();
		preview.LoadProfile( mechProfile );
	}
	public void CreatePreview()
	{
		previewObject.SetActive( true );
		preview = previewObject.GetComponent<DummyMechPreview>();
		targetCamera = previewObject.GetComponentInChildren<Camera>();
		ApplyTexture();
	}

	void ApplyTexture()
	{
		RenderTexture rt = new RenderTexture( (int)targetRectTransform.sizeDelta.x, (int)targetRectTransform.sizeDelta.y, 24 );
		targetCamera.targetTexture = rt;
		targetImage.texture = rt;
	}
}
