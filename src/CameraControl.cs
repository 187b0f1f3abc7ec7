/*
 * Discards the book render texture's contents after each camera render.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour
{

	public RenderTexture bookTexture;
	// Use this for initialization
	void Start ()
	{

	}

	public void OnPostRender ()
	{
		bookTexture.DiscardContents ();
	}
}
