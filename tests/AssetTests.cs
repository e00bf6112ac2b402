/*
 * Tests three asset scripts on the stub engine: music that plays an intro and then a loop and
 * outlives a scene load, a wheel controller that spins under the up arrow and writes a capped
 * motion amount into its material, and a post-processing material cache. Each test builds its
 * objects by hand, steps frames, and reads back either the captured log or the objects' state.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Music, the example wheel and the post-processing material cache.
/// </summary>
public class AssetTests : EngineTest
{
    [Fact]
    public void MusicStartsOnceWithItsLoopScheduledAndSurvivesASceneLoad()
    {
        // A prefab, so what plays is the starter's copy, which the log names music(Clone).
        var music = Engine.CreatePrefab("music");
        music.tag = "Music";
        var manager = music.AddComponent<MusicManager>();
        manager.musicSource1 = music.AddComponent<AudioSource>();
        manager.musicStart = new AudioClip("intro", 0.1f);
        manager.musicLoop = new AudioClip("loop", 1);
        SceneManager.AddScene(() => Make<MusicStarter>("starter").musicFab = music);
        // No frame is running, so scene 0 is built at once.
        SceneManager.LoadScene(0);
        // Five 0.02 s frames add up to the 0.1 s intro, yet no loop is logged. Two more frames
        // must bring it, directly after the intro line.
        Step(5);
        Assert.DoesNotContain("plays loop", Log.ToString());
        Step(2);
        Assert.Contains("sound: music(Clone) plays intro\nsound: music(Clone) plays loop (looping)", Log.ToString().Replace("\r", ""));

        var playing = GameObject.FindWithTag("Music");
        // Reloading destroys each object not kept by DontDestroyOnLoad and runs the starter again.
        // A single tagged object and a two-piece split mean the same instance survived and the
        // intro was logged only once.
        SceneManager.LoadScene(0);
        Step();
        Assert.Same(playing, Engine.LiveObjects().Single(o => o.tag == "Music"));
        Assert.Equal(2, Log.ToString().Split("plays intro").Length);
    }

    [Fact]
    public void HoldingUpArrowSpinsTheWheelAndSetsTheClampedMotionAmount()
    {
        var wheel = Make<Rigidbody>("wheel");
        var controller = wheel.gameObject.AddComponent<ExampleWheelController>();
        controller.acceleration = 10;
        controller.motionVectorRenderer = wheel.gameObject.AddComponent<Renderer>();
        controller.motionVectorRenderer.material = new Material(Shader.Register("wheel"));
        var motion = Shader.PropertyToID("_MotionAmount");

        Input.SetButton("UpArrow", true);
        Step(3);
        var amount = controller.motionVectorRenderer.material.GetFloat(motion);
        // Three frames give a partial amount; 300 more must reach exactly the 0.25 cap.
        Assert.True(amount > 0 && amount < 0.25f);
        Step(300);
        Assert.Equal(0.25f, controller.motionVectorRenderer.material.GetFloat(motion));
    }

    [Fact]
    public void MaterialFactoryCachesOneMaterialPerShaderUntilDisposed()
    {
        // Registered first because the stub's Shader.Find knows only registered names; the
        // unregistered name must make Get throw.
        Shader.Register("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();
        var bloom = factory.Get("Hidden/Post FX/Bloom");
        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));

        factory.Dispose();
        // Dispose destroys the cached material, and a destroyed Object compares equal to null; Get
        // then builds a new instance.
        Assert.True(bloom == null);
        var fresh = factory.Get("Hidden/Post FX/Bloom");
        Assert.True(fresh != null && !ReferenceEquals(fresh, bloom));
    }
}
