/*
 * Checks small pieces of game code on their own: the singleton's lifetime, binding named child
 * components and click actions, culture-independent table parsing, the AES helper's round trip and
 * the stored next ad time. Each test either boots through Game.Start or only clears the engine
 * with EngineHost.Reset.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using Utilities;
using Xunit;

public class CoreTests
{
    [Fact]
    public void SingletonGameObjectCreatesOneInstanceAndReleasesIt()
    {
        Game.Start();
        var first = SingletonGameObject<SoundManager>.Instance;
        Assert.Same(first, SingletonGameObject<SoundManager>.Instance);

        // Release destroys the object only when a frame runs, so the Step must come first; first
        // == null uses the engine's object equality, which reports a destroyed object as null
        // while the reference is still held.
        first.Release();
        EngineHost.Step();
        Assert.True(first == null);
        Assert.NotSame(first, SingletonGameObject<SoundManager>.Instance);
    }

    [Fact]
    public void ComponentUtilBindsChildComponentAndClickAction()
    {
        EngineHost.Reset();
        var popup = UnityEngine.Object.Instantiate(Resources.Load("UI/Prefabs/UIPopup") as GameObject);
        UIButton ok = null;
        var clicks = 0;
        ComponentUtil.SetChildComponentWithClickAction(popup.transform, ref ok, "_btnOK", () => clicks++);
        UILabel missing = null;
        ComponentUtil.SetChildComponent(popup.transform, ref missing, "no/such/child");

        EventDelegate.Execute(ok.onClick);
        Assert.Equal(1, clicks);
        Assert.Null(missing);
        // The popup's own UIPanel must be absent from the results, because the helper skips the
        // root.
        Assert.DoesNotContain(popup.GetComponent<UIPanel>(), ComponentUtil.GetComponentsInChildrenWithoutRoot<UIPanel>(popup.transform));
    }

    [Fact]
    public void ObjectTableReadsADotSpawnTimeInACommaCulture()
    {
        var culture = CultureInfo.CurrentCulture;
        // German formatting uses a comma as the decimal separator, so parsing "1.5" with the
        // current culture would not yield 1.5.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            var data = Encoding.UTF8.GetBytes(AES256Cipher.AES_encrypt("ID,Name\nint,string\n1,Jewel,1,10,1,100,Jewel,1.5,1"));
            var table = new Table_Object();
            // TextAsset's byte-array constructor is not public, hence the reflection call.
            table.LoadData((TextAsset)Activator.CreateInstance(typeof(TextAsset), BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { data }, null));
            Assert.Equal(1.5f, table[1].SpawnTime);
        }
        finally
        {
            // The current culture is process-wide, so it is restored even when the assert fails.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void AES256CipherRoundTripsWithItsDefaultKeyOnly()
    {
        var secret = AES256Cipher.AES_encrypt("1,보석,100");
        Assert.NotEqual("1,보석,100", secret);
        Assert.Equal("1,보석,100", AES256Cipher.AES_decrypt(secret));
        Assert.ThrowsAny<Exception>(() => AES256Cipher.AES_decrypt(secret, "another_key_of_32_bytes_length!!"));
    }

    [Fact]
    public void NextAdTimeIsKeptInPlayerPrefs()
    {
        Game.Start();
        var when = new DateTime(2026, 12, 14, 10, 30, 0);
        UserInfo.setNextShowADTime(when);
        EngineHost.Reset();

        Assert.Equal(when, UserInfo.getNextShowADTime(DateTime.MinValue));
        // Text that does not parse as a date makes the getter return the default passed in.
        PlayerPrefs.SetString("NextShowADTime", "not a date");
        Assert.Equal(DateTime.MinValue, UserInfo.getNextShowADTime(DateTime.MinValue));
    }
}
