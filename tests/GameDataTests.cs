/*
 * Checks the game's data and text layers without the server: the item table that ResourceManager
 * loads through InitAll, strings looked up first in the pre-init table and then in the full table
 * with a format argument, and a one-button popup whose button runs its callback and closes it.
 */
using Global;
using UnityEngine;
using Xunit;

// The game data and strings the jobs rest on, read from the data files under Resources.
public class GameDataTests
{
    [Fact]
    public void ResourceManagerReadsTheItemTableThroughUtility()
    {
        Engine.Reset();
        bool loaded = false;
        // The first callback gets progress and is ignored. The second callback sets the flag, and
        // RunUntil runs frames until the flag is set, giving up after 100.
        ResourceManager.Get().InitAll(p => { }, () => loaded = true);
        Assert.True(Engine.RunUntil(() => loaded, 100));

        ResourceItem takuro = ResourceManager.Get().getItemByID(201);
        Assert.Equal(300, (int)takuro.price);
        Assert.Equal((int)ResourceItem.Type.HUMAN_SKIN, (int)takuro.type);
        Assert.True(ResourceManager.Get().getItemByID(1053).countable);
        Assert.False(ResourceManager.Get().getItemByID(200).countable);
        // An ID that is not in the table gives null rather than throwing.
        Assert.Null(ResourceManager.Get().getItemByID(999999));
    }

    [Fact]
    public void LocalizedStringsComeFromTheNationsTableWithArguments()
    {
        Engine.Reset();
        GlobalManager.Get().nation = Nations.USA;
        GlobalManager.Get().language = Language.ENGLISH;
        Localizer.Get().Clear();
        Localizer.Get().PreInitialize(Resources.Load<TextAsset>("PreStrings/PreStrings_en"));
        Assert.Equal("Update failed.", LocalizerUtility.Localized("UpdateFailed"));
        // Before Initialize, a key that is missing from the pre-strings comes back unchanged.
        Assert.Equal("NowChannel", LocalizerUtility.Localized("NowChannel"));

        Localizer.Get().Initialize();
        Assert.Equal("Channel 7", LocalizerUtility.Localized("NowChannel", 7));
    }

    [Fact]
    public void PopupManagerShowsAPopupWhoseButtonRunsItsCallbackAndClosesIt()
    {
        GameWorld.BootToLogin(true);
        bool called = false;
        Popup_OneBtn popup = Popup_OneBtn.Show("Are you there?", () => called = true);
        Assert.True(popup.isOpen);
        Assert.Equal("Are you there?", GameWorld.PopupMessage());

        popup.transform.Find("_button").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        // Two frames give the popup time to close before the checks.
        Engine.RunFrames(2);
        Assert.True(called);
        Assert.Null(GameWorld.PopupMessage());
    }
}
