/*
 * Spins a rigidbody about its local X axis while the up or down arrow is held, and shows the
 * resulting spin speed on a renderer through the _MotionAmount shader value.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }

        // Angular velocity is capped at 100 in Start, so this maps to -1..1 before the ±0.25
        // clamp; e.g. 20 rad/s gives -0.2.
        float x = -m_Rigidbody.angularVelocity.x / 100f;

        if (motionVectorRenderer)
        {
            // Generate visual feedback so the user can tell if Motion Blur is working
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(x, -0.25f, 0.25f));
        }
    }
}
