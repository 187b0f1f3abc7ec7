/*
 * Keeps the camera viewport at 16:9 with bars on two sides, recomputing only when the screen size
 * changes. Outside the editor it clears the full screen to black before culling.
 */
using UnityEngine;

public class CameraResolution : MonoBehaviour
{
	int ScreenSizeX;
	int ScreenSizeY;

	void RescaleCamera ()
	{
		if (Screen.width == ScreenSizeX && Screen.height == ScreenSizeY) {
			return;
		}

		float targetaspect = 16.0f / 9.0f;

		float windowaspect = Screen.width / (float)Screen.height;

		float scaleheight = windowaspect / targetaspect;

		Camera camera = GetComponent<Camera> ();

		// A narrower window shrinks the height: 4:3 gives 1.333 / 1.778 = 0.75, so the height is
		// 0.75 centred at y 0.125. A wider window shrinks the width instead.
		if (scaleheight < 1.0f) {
			Rect rect = camera.rect;

			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;

			camera.rect = rect;
		} else {
			float scalewidth = 1.0f / scaleheight;

			Rect rect = camera.rect;

			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;

			camera.rect = rect;
		}
		ScreenSizeX = Screen.width;
		ScreenSizeY = Screen.height;
	}

	void OnPreCull ()
	{
		if (Application.isEditor)
			return;
		Rect wp = Camera.main.rect;

		Camera.main.rect = new Rect (0, 0, 1, 1);
		GL.Clear (true, true, Color.black);

		Camera.main.rect = wp;
		
	}

	// Use this for initialization
	void Start ()
	{
		RescaleCamera ();
	}

	// Update is called once per frame
	void Update ()
	{
		RescaleCamera ();
	}
}
