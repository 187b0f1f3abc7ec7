/*
 * Pulses the image material's alpha between 0 and 0.5 every two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Flash : MonoBehaviour
{

	public Image image;
	float speed = 0.5f;

	void Update ()
	{
		float r = Mathf.PingPong (Time.time * speed, 0.5f);
		image.material.SetColor ("_Color", new Color (0.9f, 1.0f, 0.99f, r));
	}
}
