/*
 * Tests for the UnlockManager singleton, which keeps level progress, purchase flags, timed
 * unlocks, a rate-us flag and a level-complete count in PlayerPrefs. Each test starts on empty
 * PlayerPrefs, so it sees no state left by another test. The tests check how purchases imply one
 * another, that map level only ever rises, and that item unlocks end after a day.
 */
using System;
using UnityEngine;
using Xunit;

// The engine stand-in is global: tests run one at a time, each on cleared PlayerPrefs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UnlockManagerTests
{
    /// <summary>
    /// One shared instance serves every test; all of its state lives in PlayerPrefs, which the
    /// constructor clears.
    /// </summary>
    UnlockManager unlock = UnlockManager.instance;

    public UnlockManagerTests()
    {
        PlayerPrefs.DeleteAll();
        new GameObject("PluginManager").AddComponent<PluginManager>();
    }

    [Fact]
    public void LevelProgress()
    {
        unlock.SetMapLevel(3);
        // A lower level must not lower the stored highest level, so the value stays 3.
        unlock.SetMapLevel(2);
        Assert.Equal(3, unlock.GetUnlockMapLevel());
        UnlockManager.currentLv = 5;
        unlock.ResetMapLevel();
        // Init after a reset must bring both the stored level and the static currentLv back to 1.
        unlock.Init();
        Assert.Equal(1, unlock.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.currentLv);
    }

    [Fact]
    public void PurchaseUnlocks()
    {
        Assert.False(unlock.GetUnlockFullVersion() || unlock.GetUnlockAllContent() || unlock.GetUnlockAllLevel() || unlock.GetMapSceneUnlockStatus("map2"));
        unlock.SaveUnlockFullVersion();
        Assert.True(unlock.GetUnlockAllContent() && unlock.GetUnlockAllLevel() && unlock.GetMapSceneUnlockStatus("map2"));

        PlayerPrefs.DeleteAll();
        unlock.SaveUnlockAllContent();
        Assert.True(unlock.GetUnlockAllContent());
        Assert.False(unlock.GetUnlockAllLevel() || unlock.GetMapSceneUnlockStatus("map2"));
        unlock.SaveUnlockAllLevel();
        Assert.True(unlock.GetMapSceneUnlockStatus("map2"));
        Assert.False(unlock.GetUnlockFullVersion());
        // The full version also counts as bought when the no_ads key holds 1.
        PlayerPrefs.SetInt(UnlockManager.no_ads, 1);
        Assert.True(unlock.GetUnlockFullVersion());

        PlayerPrefs.DeleteAll();
        unlock.SaveMapSceneUnlocked("map2");
        Assert.True(unlock.GetMapSceneUnlockStatus("map2"));
        Assert.False(unlock.GetMapSceneUnlockStatus("map3"));
    }

    [Fact]
    public void VideoUnlocksLastADay()
    {
        ToolIconButton icon = new GameObject("Icon").AddComponent<ToolIconButton>();
        BaseTool tool = new GameObject("Tool").AddComponent<BaseTool>();
        icon.id = "icon1";
        tool.id = "tool1";
        Assert.False(unlock.GetSideIconUnlockStatus(icon) || unlock.GetToolUnlockStatus(tool));
        unlock.SaveSideIconUnlock(icon);
        unlock.SaveToolUnlock(tool);
        Assert.True(unlock.GetSideIconUnlockStatus(icon) && unlock.GetToolUnlockStatus(tool));

        // A timestamp 25 hours old under the item's id is more than a day old, so both unlocks
        // must read as expired.
        string dayAgo = DateTime.Now.AddHours(-25).Ticks.ToString();
        PlayerPrefs.SetString("icon1", dayAgo);
        PlayerPrefs.SetString("tool1", dayAgo);
        Assert.False(unlock.GetSideIconUnlockStatus(icon) || unlock.GetToolUnlockStatus(tool));

        // Empty ids must never read as unlocked, even just after saving.
        icon.id = tool.id = "";
        unlock.SaveSideIconUnlock(icon);
        unlock.SaveToolUnlock(tool);
        Assert.False(unlock.GetSideIconUnlockStatus(icon) || unlock.GetToolUnlockStatus(tool));
    }

    [Fact]
    public void BundlesUnlockTheirItems()
    {
        ToolIconButton icon = new GameObject("Icon").AddComponent<ToolIconButton>();
        BaseTool tool = new GameObject("Tool").AddComponent<BaseTool>();
        icon.iapShopType = IapPopUp.IapShopType.Full_Level;
        tool.iapShopType = IapPopUp.IapShopType.Full_Decora;
        // The all-level purchase covers Full_Level items but not Full_Decora ones, which need
        // all-content.
        unlock.SaveUnlockAllLevel();
        Assert.True(unlock.GetSideIconUnlockStatus(icon));
        Assert.False(unlock.GetToolUnlockStatus(tool));
        unlock.SaveUnlockAllContent();
        Assert.True(unlock.GetToolUnlockStatus(tool));
    }

    [Fact]
    public void RateUsAndLevelCompleteCount()
    {
        Assert.False(unlock.GetRateused());
        unlock.SaveRateused();
        Assert.True(unlock.GetRateused());
        // Each call adds one, so two calls give a count of 2.
        unlock.SaveLvCompleteCount();
        unlock.SaveLvCompleteCount();
        Assert.Equal(2, unlock.GetLvCompleteCount());
        unlock.ResetLvCompleteCount();
        Assert.Equal(0, unlock.GetLvCompleteCount());
    }
}
