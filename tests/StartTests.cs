/*
 * Tests the launch flow: the splash logo becomes opaque, then the Menu scene loads and shows the
 * brightness panel first unless PlayerPrefs already holds a brightness.
 */
using UnityEngine;
using Xunit;

public class StartTests : Game
{
    [Fact]
    public void SplashLeadsToTheMenuThatAsksBrightnessOnFirstLaunch()
    {
        Start();
        var logo = GameObject.Find("Logo").GetComponent<SpriteRenderer>();
        Assert.True(Until(() => logo.color.a >= 1f, 3f));
        Assert.True(Until(() => Application.loadedLevelName == "Menu", 15f));
        Engine.Step();
        Assert.True(Shown("PanelBrightness"));
        Assert.False(Shown("PanelMenu"));
        Assert.False(Shown("Continue"));
    }

    [Fact]
    public void WithABrightnessStoredTheMenuShowsAtOnce()
    {
        // Set before Menu loads, so the stored value is in place when the scene starts; the same
        // 0.5 must then appear as the light's intensity.
        PlayerPrefs.SetFloat("brightness", 0.5f);
        Engine.LoadSceneNow("Menu");
        Engine.Step();
        Assert.True(Shown("PanelMenu"));
        Assert.False(Shown("PanelBrightness"));
        Assert.Equal(0.5f, GameObject.Find("BrightnessLight").GetComponent<Light>().intensity);
    }
}
