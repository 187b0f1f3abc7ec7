/*
 * Blurs the camera image in two shader passes while the component is enabled, and SetON and SetOff
 * ramp the _BlurSize value up or down by coroutine. SetON enables the component first so
 * OnRenderImage starts running, and the downward ramp disables it again when it finishes, which
 * stops the blur entirely. Each of them first stops a ramp that is still running.
 */
using System.Collections;
using UnityEngine;

public class CameraBlur : MonoBehaviour
{
    [SerializeField]
    private Material postprocessMaterial;
    [SerializeField]
    private Material postprocessMaterialMobile;
    RenderTexture temporaryTexture;
    int oldCullingMask;

    public void SetON()
    {
        enabled = true;
        StopAllCoroutines();
        StartCoroutine(Ramp(2f,true));
    }

    public void SetOff()
    {
        StopAllCoroutines();
        StartCoroutine(Ramp(.5f,false));
    }

    IEnumerator Ramp(float duration,bool up)
    {
        float lerp = 0;

        float amount = .1f;
        // Size scales linearly with elapsed time: an upward ramp over 2 s reaches 0.05 after 1 s,
        // and a downward ramp over 0.5 s reaches 0.05 after 0.25 s.
        while (lerp <= duration)
        {
            lerp += Time.deltaTime;
            if (up)
            {
                postprocessMaterial.SetFloat("_BlurSize", amount * (lerp / duration));
            }
            else
            {
                postprocessMaterial.SetFloat("_BlurSize", amount * (1 - lerp / duration));
            }
            yield return null;
        }
        if (!up)
        {
            enabled = false;
        }
    }

    IEnumerator FreezeCam()
    {
        Camera.main.clearFlags = CameraClearFlags.Nothing;
        yield return null;
        oldCullingMask = Camera.main.cullingMask;

        Camera.main.cullingMask = 0;
    }

    IEnumerator UnFreezeCam()
    {
        Camera.main.clearFlags = CameraClearFlags.Skybox;
        yield return null;
        Camera.main.cullingMask = oldCullingMask;
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        temporaryTexture = RenderTexture.GetTemporary(source.width, source.height);
        // Pass 0 writes into a temporary texture, and pass 1 reads it into the destination; the
        // texture is released every frame.
        Graphics.Blit(source, temporaryTexture, postprocessMaterial, 0);
        Graphics.Blit(temporaryTexture, destination, postprocessMaterial, 1);
        RenderTexture.ReleaseTemporary(temporaryTexture);
    }
}
