/*
 * Checks start-up through Game.Start: table loading, guest and account sign-in, the stop on a
 * required version, and the values the main menu shows. Game.Start with no name signs in as a
 * guest; with a name such as p1 it signs in as that account. A second start with sameData: true
 * must return the same user key, which shows the user logged in again instead of joining anew.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootLoadsTablesAndManagersWithOrWithoutSavedCountry()
    {
        Game.Start();
        // The first start has no saved country; setting KR before the second start covers the
        // other path.
        Assert.False(PlayerPrefs.HasKey("CountryCode"));
        Assert.Equal(5, DataLoader.t_shop.Count);
        Assert.NotNull(Game.Top<UIMain>());

        PlayerPrefs.SetString("CountryCode", "KR");
        Game.Start(sameData: true);
        Assert.NotNull(Game.Top<UIMain>());
    }

    [Fact]
    public void GuestSignInJoinsOnceAndLogsInAgainAsTheSameGuest()
    {
        Game.Start();
        Assert.Equal("Guest", UserInfo.UserType);
        Assert.True(PlayerPrefs.HasKey(UserInfo.PrefKey_IsGuest));
        var userKey = UserInfo.UserKey;
        var osid = PlayerPrefs.GetString(UserInfo.PrefKey_UserOSID);
        Assert.False(string.IsNullOrEmpty(osid));

        Game.Start(sameData: true);
        Assert.NotNull(Game.Top<UIMain>());
        Assert.Equal(userKey, UserInfo.UserKey);
        Assert.Equal(osid, UserInfo.GuestOSID);
    }

    [Fact]
    public void AccountSignInJoinsWithPlayerIdThenLogsInWithoutJoining()
    {
        Game.Start("p1");
        Assert.NotNull(Game.Top<UIMain>());
        // Account sign-in stores no guest flag and saves the player id as the OS id.
        Assert.False(PlayerPrefs.HasKey(UserInfo.PrefKey_IsGuest));
        Assert.Equal("p1", PlayerPrefs.GetString(UserInfo.PrefKey_UserOSID));
        Assert.Equal("p1", UserInfo.AccountOSID);
        var userKey = UserInfo.UserKey;

        Game.Start("p1", sameData: true);
        Assert.Equal(userKey, UserInfo.UserKey);
        Assert.Equal("Android", UserInfo.UserType);
    }

    [Fact]
    public void RequiredVersionStopsBeforeLogin()
    {
        // With an update required, no UI opens, no OS id is saved and the user key stays 0.
        Game.Start(requireUpdate: true);
        Assert.Null(Game.Top<UIBase>());
        Assert.False(PlayerPrefs.HasKey(UserInfo.PrefKey_UserOSID));
        Assert.Equal(0, UserInfo.UserKey);
    }

    [Fact]
    public void MainMenuShowsServerValuesAndGuestState()
    {
        Game.Start();
        Assert.Equal(UserInfo.TotalJewel.ToString(), Game.Label("Jewel/_txtJewel"));
        Assert.True(UserInfo.TotalJewel > 0);
        Assert.Equal("num_0", Game.Find<UISprite>("sprScore/digit0").spriteName);
        Assert.True(Game.Find<UISprite>("guestIcon").gameObject.activeSelf);
        // For a guest, achievements and ranking are disabled, while reward ads are enabled and
        // show no countdown label.
        Assert.False(Game.Find<UIButton>("Icons/achieve").isEnabled);
        Assert.False(Game.Find<UIButton>("Icons/ranking").isEnabled);
        Assert.True(Game.Find<UIButton>("Icons/rewardAds").isEnabled);
        Assert.Null(Game.Find<UILabel>("Icons/rewardAds/_txtTime"));
        // A new user's daily prize is ready or counting down; the badge follows the server's answer.
        Assert.Equal(UserInfo.newAcvPopup == 1, Game.Find<UISprite>("Icons/challenge/notifi") != null);

        // Signing in with an account hides the guest icon and enables achievements.
        Game.Start("p1");
        Assert.Null(Game.Find<UISprite>("guestIcon"));
        Assert.True(Game.Find<UIButton>("Icons/achieve").isEnabled);
    }
}
