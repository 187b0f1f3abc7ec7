/*
 * Steps the stub engine frame by frame and checks what its stubs record for the camera effects,
 * the wheel controller, the material factory and the inspector attributes. Screen size and
 * GL.clears are static, so C2 reads the clear count first and restores the screen size at the end.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class CameraTests : Play
{
    /// <summary>
    /// One frame is 0.02 s, so 50 frames make a second; the asserted values are worked from that
    /// rate.
    /// </summary>
    static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(0.02f); }

    static GameObject Cam()
    {
        // The MainCamera tag is what Camera.main looks for.
        var g = new GameObject("cam") { tag = "MainCamera" };
        g.AddComponent<Camera>();
        return g;
    }

    [Fact]
    public void C1_blur_ramps_up_and_down_and_blits_twice_through_a_released_texture()
    {
        var blur = Cam().AddComponent<CameraBlur>();
        var material = new Material(new Shader("Custom/Blur"));
        Build.Set(blur, "postprocessMaterial", material);
        blur.enabled = false;
        Frames(1);
        Assert.Empty(Graphics.blits);

        blur.SetON();
        // After 0.98 s the blur size is about 0.05; after 60 more frames it rests near 0.1.
        Frames(49);
        Assert.InRange(material.GetFloat("_BlurSize"), 0.049f, 0.051f);
        Assert.Equal(new[] { 0, 1 }, Graphics.blits.ConvertAll(b => b.pass));
        // Pass 0 writes a temporary texture that pass 1 reads, and a temporary count of 0 shows it
        // was released.
        Assert.Same(Graphics.blits[0].dest, Graphics.blits[1].source);
        Assert.Equal(0, RenderTexture.temporaries);
        Frames(60);
        Assert.InRange(material.GetFloat("_BlurSize"), 0.099f, 0.102f);

        blur.SetOff();
        // Going down, the size nears 0.05 after 12 frames and the component is off within 20 more.
        Frames(12);
        Assert.InRange(material.GetFloat("_BlurSize"), 0.045f, 0.055f);
        Frames(20);
        Assert.False(blur.enabled);
        Frames(1);
        Assert.Empty(Graphics.blits);

        // A new ramp replaces one still running, so SetON during the downward ramp keeps the blur.
        blur.SetON();
        Frames(5);
        blur.SetOff();
        Frames(5);
        blur.SetON();
        Frames(60);
        Assert.True(blur.enabled);
        Assert.InRange(material.GetFloat("_BlurSize"), 0.059f, 0.061f);
    }

    [Fact]
    public void C2_viewport_keeps_16_9_with_bars_and_the_screen_is_cleared_first()
    {
        var cam = Cam();
        cam.AddComponent<CameraResolution>();
        UnityEngine.Screen.width = 1024;
        UnityEngine.Screen.height = 768;
        int clears = GL.clears;
        Frames(1);
        var rect = cam.GetComponent<Camera>().rect;
        // 1024x768 is 4:3: a 16:9 picture 1024 wide is 576 high, 576/768 = 0.75, leaving 0.125
        // bars above and below.
        Assert.Equal((0f, 0.125f, 1f, 0.75f), (rect.x, rect.y, rect.width, rect.height));
        Assert.Equal(clears + 1, GL.clears);

        UnityEngine.Screen.width = 2560;
        UnityEngine.Screen.height = 1080;
        Frames(1);
        rect = cam.GetComponent<Camera>().rect;
        // At 2560x1080 the picture is 1920 wide, 1920/2560 = 0.75, with 0.125 bars at the sides.
        Assert.Equal(0.75f, rect.width, 3);
        Assert.Equal(0.125f, rect.x, 3);
        Assert.Equal(1f, rect.height);
        UnityEngine.Screen.SetResolution(1920, 1080, true);
    }

    [Fact]
    public void C3_book_texture_is_discarded_after_each_render()
    {
        var book = new RenderTexture(64, 64);
        Cam().AddComponent<CameraControl>().bookTexture = book;
        Frames(3);
        Assert.Equal(3, book.discards);
    }

    [Fact]
    public void C4_flash_pulses_alpha_between_0_and_half()
    {
        var image = new GameObject("logo").AddComponent<Image>();
        image.gameObject.AddComponent<Flash>().image = image;
        Frames(50);
        // Alpha climbs to 0.5 over the first 50 frames, then falls: 0.25 at 1.5 s, 0 at 2 s.
        Assert.Equal(0.5f, image.material.GetColor("_Color").a, 3);
        Frames(25);
        Assert.Equal(0.25f, image.material.GetColor("_Color").a, 3);
        Frames(25);
        Assert.Equal(0f, image.material.GetColor("_Color").a, 3);
    }

    [Fact]
    public void C5_arrows_spin_the_wheel_and_motion_amount_is_clamped()
    {
        var wheel = new GameObject("wheel");
        var body = wheel.AddComponent<Rigidbody>();
        var controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 10;
        controller.motionVectorRenderer = wheel.AddComponent<MeshRenderer>();
        var shared = controller.motionVectorRenderer.sharedMaterial = new Material((Shader)null);
        Input.Press(KeyCode.UpArrow);
        Frames(50);
        // Torque 10 over 50 frames of 0.02 s makes an angular speed of 10, negative on x for the
        // up arrow; the motion amount is then 0.1.
        Assert.Equal(-10f, body.angularVelocity.x, 1);
        Assert.Equal(0.1f, controller.motionVectorRenderer.material.GetFloat("_MotionAmount"), 2);
        Frames(200);
        Assert.Equal(0.25f, controller.motionVectorRenderer.material.GetFloat("_MotionAmount"));
        Input.Release(KeyCode.UpArrow);
        Input.Press(KeyCode.DownArrow);
        Frames(500);
        Input.Release(KeyCode.DownArrow);
        Assert.Equal(-0.25f, controller.motionVectorRenderer.material.GetFloat("_MotionAmount"));
        // Reading renderer.material gave the renderer its own copy, so the shared material keeps
        // 0.
        Assert.Equal(0f, shared.GetFloat("_MotionAmount"));
    }

    [Fact]
    public void L1_material_factory_caches_per_shader_and_disposes()
    {
        // Constructing the shader registers it for Shader.Find; the missing name is never
        // registered.
        new Shader("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));

        factory.Dispose();
        Frames(1);
        // After Dispose and one frame the material compares equal to null, and Get builds a new
        // one.
        Assert.True(bloom == null);
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }

    [Fact]
    public void L2_inspector_attributes_hold_their_arguments()
    {
        Assert.Equal("speed", new GetSetAttribute("speed").name);
        Assert.Equal(0.5f, new MinAttribute(0.5f).min);
        Assert.Equal("GetWheel", new TrackballAttribute("GetWheel").method);
        Assert.IsAssignableFrom<PropertyAttribute>(new TrackballGroupAttribute());
    }
}
