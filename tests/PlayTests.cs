// Tests of the jobs, played through Program.LoadScene and the player stand-in as a user plays them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QFramework;
using QFramework.Example;
using UnityEngine;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Every test shares this one manager, so each test rebuilds the scene before reading it; the
    /// assembly attribute in RulesTests keeps the tests from running at the same time.
    /// </summary>
    static ResourcesManager Manager => ResourcesManager.instance;

    /// <summary>
    /// Clears the player's earlier state, loads the scene, then steps one frame before any input or
    /// assertion.
    /// </summary>
    static void LoadScene()
    {
        Player.Clear();
        Program.LoadScene();
        Player.Frame();
    }

    /// <summary>
    /// Clicks the start button and returns the GameView panel that UIKit then holds.
    /// </summary>
    static GameView StartGame()
    {
        LoadScene();
        Player.Click("Button_Start");
        return UIKit.GetPanel<GameView>();
    }

    static ResData Data(int id) => Manager.ResDataList.Find(d => d.ResId == id);

    /// <summary>
    /// A shelf id gives its slot under GrooveGroup, so an id at MaterialList index 4 gives
    /// "GrooveGroup/4". Any other id gives the first item under the Group child named by its
    /// showName, which needs Data to find the id.
    /// </summary>
    static string PathOf(int id)
    {
        int slot = Manager.MaterialList.FindIndex(d => d.ResId == id);
        return slot >= 0 ? "GrooveGroup/" + slot : "Group/" + Data(id).showName + "/0";
    }

    // Cleanses the face, puts the ids in the bowl and presses Finish.
    static void Mix(IEnumerable<int> ids)
    {
        Player.Drag("facialCleanser", "Face");
        foreach (var id in ids.ToList())
            Player.Drag(PathOf(id), "wan");
        Player.Click("FinishButton");
    }

    // Mixes the ids, then lays the mask on the face.
    static void Apply(IEnumerable<int> ids)
    {
        Mix(ids);
        Player.Drag("FacialMask", "Face");
    }

    /// <summary>
    /// Picks the order's Treater-type id; First throws if the order has none.
    /// </summary>
    static int Tool() => Manager.OrderIdList.First(id => Data(id).Restype == (int)ResourcesType.Treater);

    /// <summary>
    /// Counts raises of Application.quitting while act runs, then unsubscribes so later tests are
    /// not counted.
    /// </summary>
    static int CountQuits(Action act)
    {
        int quits = 0;
        Action count = () => quits++;
        Application.quitting += count;
        act();
        Application.quitting -= count;
        return quits;
    }

    [Fact]
    public void StartOpensStartView()
    {
        LoadScene();
        Assert.Contains("UIRoot\n  StartView\n    Button_Start\n    Button_Exit\n", Player.Screen());
    }

    [Fact]
    public void ExitButtonsQuit()
    {
        LoadScene();
        var output = new StringWriter();
        var console = Console.Out;
        // The console is redirected so the lines Run prints can be matched, and restored before
        // the assertions.
        Console.SetOut(output);
        Player.Run(new StringReader("click Nowhere\nclick Button_Exit\nshow\n"));
        Console.SetOut(console);
        Assert.Contains("Nothing is at Nowhere\nApplication quit\n", output.ToString());
        Assert.DoesNotContain("Main Camera", output.ToString());
        StartGame();
        Assert.Equal(1, CountQuits(() => Player.Click("Btn_Exit")));
    }

    [Fact]
    public void StartButtonOpensTheGame()
    {
        var view = StartGame();
        Assert.Null(UIKit.GetPanel<StartView>());
        // Nine shelf slots, in MaterialList order; only the first three are open, so Lib is active
        // for slots 3 to 8.
        Assert.Equal(9, view.GrooveGroup.childCount);
        for (int i = 0; i < 9; i++)
        {
            var item = view.GrooveGroup.GetChild(i).GetComponent<CommonItem>();
            Assert.Same(Manager.MaterialList[i], item._resData);
            Assert.Equal(i >= 3, item.Lib.gameObject.activeSelf);
        }
        for (int i = 0; i < view.Group.childCount; i++)
            Assert.Equal(view.Group.GetChild(i).name, view.Group.GetChild(i).GetChild(0).GetComponent<CommonItem>()._resData.showName);
        var order = Manager.OrderIdList;
        Assert.Equal(3, order.Count);
        Assert.Contains(order[0], Manager.MaterialList.Take(3).Select(d => d.ResId));
        // The level-one order holds one id each of Restype 1, 2 and 3, in that order.
        Assert.Equal(new[] { 1, 2, 3 }, order.Select(id => Data(id).Restype));
        Assert.Equal(3, view.order_s.childCount);
        Assert.Same(view.facialCleanser.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite, view.showIcon.sprite);
        var sprite = view.Gif.sprite;
        Player.Frame();
        Assert.Same(sprite, view.Gif.sprite);
        // After 0.3 seconds the Gif shows a new texture, and the old sprite must test false
        // through Object's bool conversion.
        Player.Wait(0.3f);
        Assert.NotSame(sprite.texture, view.Gif.sprite.texture);
        Assert.False(sprite);
    }

    [Fact]
    public void ShelfItemWithoutASlotIsLeftOut()
    {
        var config = Path.Combine(Application.streamingAssetsPath, "Config.xml");
        var original = File.ReadAllText(config);
        try
        {
            // Adds an olive-type entry, id 399, that has no shelf slot; the finally block restores
            // the shared config for the other tests.
            File.WriteAllText(config, original.Replace("</ArrayOfResData>", "<ResData><ResId>399</ResId><Restype>2</Restype><showName>argan</showName></ResData></ArrayOfResData>"));
            var view = StartGame();
            Assert.Equal(9, view.GrooveGroup.childCount);
            Assert.Equal(1, view.Group.Find("olive").childCount);
        }
        finally
        {
            File.WriteAllText(config, original);
        }
    }

    [Fact]
    public void HoverGrowsItemAndShowsSelect()
    {
        var view = StartGame();
        var item = view.GrooveGroup.GetChild(0).GetComponent<CommonItem>();
        Player.Hover("GrooveGroup/0");
        // Hovering scales the item to 1.05 and shows its Select frame; leaving undoes both.
        Assert.Equal(1.05f, item.scale.localScale.x);
        Assert.True(item.Select.gameObject.activeSelf);
        Player.Leave("GrooveGroup/0");
        Assert.Equal(1f, item.scale.localScale.x);
        Assert.False(item.Select.gameObject.activeSelf);
    }

    [Fact]
    public void CleanserOnFaceShowsTheLevelsMask()
    {
        var view = StartGame();
        Player.Drag("facialCleanser", "Face");
        Assert.Contains("image " + view.CurMaskData.color, Player.Screen("showIcon"));
        Assert.True(view.wan.gameObject.activeSelf);
        Assert.Equal(Color.white, view.wan_color.color);
    }

    [Fact]
    public void ItemsDroppedOnTheBowlJoinIt()
    {
        var view = StartGame();
        Player.Drag("facialCleanser", "Face");
        Player.Drag("GrooveGroup/3", "wan");
        // A drop on "-" adds nothing to the bowl and leaves UIRoot with one child.
        Player.Drag(PathOf(Manager.OrderIdList[0]), "-");
        Assert.Equal(0, view.wanScrollView.content.childCount);
        Assert.Equal(1, GameObject.Find("UIRoot").transform.childCount);
        Player.Drag(PathOf(Manager.OrderIdList[0]), "wan");
        Assert.Equal(1, view.wanScrollView.content.childCount);
        // The first material tints the bowl with the level's mask colour.
        Assert.Equal(ColorEX.CreateColor(view.CurMaskData.color), view.wan_color.color);
        Assert.False(view.FinishButton.gameObject.activeSelf);
        // Finish shows only once the tool is in the bowl.
        Player.Drag(PathOf(Tool()), "wan");
        Assert.True(view.FinishButton.gameObject.activeSelf);
    }

    [Fact]
    public void FinishShowsTheMaskOrBadMask()
    {
        var view = StartGame();
        Mix(Manager.OrderIdList);
        Assert.False(view.wan.gameObject.activeSelf);
        Assert.Contains("image " + view.CurMaskData.color, Player.Screen("FacialMaskIcon"));
        view = StartGame();
        // A bowl holding only the tool gives the BadMask sprite.
        Mix(new[] { Tool() });
        Assert.Same(view.BadMask, view.FacialMaskIcon.sprite);
    }

    [Fact]
    public void RightMaskLevelsUpAndWrongOneOffersRestart()
    {
        var view = StartGame();
        Apply(Manager.OrderIdList);
        Assert.True(view.Levelup.gameObject.activeInHierarchy);
        Assert.Equal(1, CountQuits(() => Player.Click("ExitButton")));
        view = StartGame();
        Apply(new[] { Tool() });
        Assert.True(view.Restart.gameObject.activeInHierarchy);
        Assert.False(view.Levelup.gameObject.activeSelf);
        Assert.Equal(1, CountQuits(() => Player.Click("Exit_Button")));
    }

    [Fact]
    public void SevenLevelsWinAndQuitAfterTheVideo()
    {
        var view = StartGame();
        // Seven levels are applied, with Continue clicked after all but the last.
        for (int level = 1; level <= 7; level++)
        {
            Apply(Manager.OrderIdList);
            if (level < 7)
                Player.Click("ContinueButton");
        }
        Assert.True(view.Win.gameObject.activeInHierarchy);
        Assert.True(view.MP.isPlaying);
        // The quit must come between 2.9 and 3.1 seconds after the win.
        Assert.Equal(0, CountQuits(() => Player.Wait(2.9f)));
        Assert.Equal(1, CountQuits(() => Player.Wait(0.2f)));
    }

    [Fact]
    public void MaskOnBinEmptiesTheBowl()
    {
        var view = StartGame();
        Mix(Manager.OrderIdList);
        // A drop on "-" keeps the mask; a drop on "laji" hides it, shows the bowl again and
        // empties it.
        Player.Drag("FacialMask", "-");
        Assert.True(view.FacialMaskIcon.enabled);
        Assert.Equal(1, GameObject.Find("UIRoot").transform.childCount);
        Player.Drag("FacialMask", "laji");
        Assert.False(view.FacialMask.gameObject.activeSelf);
        Assert.True(view.wan.gameObject.activeSelf);
        Assert.Equal(0, view.wanScrollView.content.childCount);
    }

    [Fact]
    public void ContinueOpensTheNextLevel()
    {
        var view = StartGame();
        Apply(Manager.OrderIdList);
        Player.Click("ContinueButton");
        Assert.Equal(2, view.CurrentPassNum);
        Assert.False(view.LevelupPanel.activeSelf);
        // Level two asks for four ids, and slot 3 is now open.
        Assert.Equal(4, view.order_s.childCount);
        Assert.False(view.GrooveGroup.GetChild(3).GetComponent<CommonItem>().Lib.gameObject.activeSelf);
        // The Gif must show one of these two colours.
        Assert.Matches("#3C3CC8|#C83C3C", Player.Screen("Gif"));
    }

    [Fact]
    public void RestartGoesBackToLevelOne()
    {
        var view = StartGame();
        Apply(Manager.OrderIdList);
        Player.Click("ContinueButton");
        var firstSlot = view.GrooveGroup.GetChild(0).gameObject;
        Apply(new[] { Tool() });
        Player.Click("RestartButton");
        Assert.Equal(1, view.CurrentPassNum);
        // The check uses == rather than Assert.Null, so the equality operator Object defines can
        // report the destroyed slot as null.
        Assert.True(firstSlot == null);
        Assert.Equal(9, view.GrooveGroup.childCount);
        Assert.True(view.GrooveGroup.GetChild(3).GetComponent<CommonItem>().Lib.gameObject.activeSelf);
        Assert.Equal(3, Manager.OrderIdList.Count);
    }

    [Fact]
    public void SoundButtonMutesTheMusic()
    {
        var view = StartGame();
        var music = Camera.main.GetComponent<AudioSource>();
        var icon = view.SoundButton.GetComponent<UnityEngine.UI.Image>();
        Player.Click("SoundButton");
        Assert.True(music.mute);
        Assert.Same(view.UnSoundSprite, icon.sprite);
        Player.Click("SoundButton");
        Assert.False(music.mute);
        Assert.Same(view.SoundSprite, icon.sprite);
    }

    [Fact]
    public void PressPlaysTheClickSound()
    {
        LoadScene();
        // Opens GameView directly, without the start screen.
        var view = UIKit.OpenPanel<GameView>();
        Player.Frame();
        var click = view.GetComponent<AudioSource>();
        Assert.False(click.isPlaying);
        Player.Click("Face");
        Assert.True(click.isPlaying);
        Assert.Same(view.MouseClip, click.clip);
    }

    [Fact]
    public void OrderSlidesDownAndBack()
    {
        var view = StartGame();
        // At 1.1 seconds the order is down at -300; it is still there at 8.6 seconds and back at 0
        // by 10.2.
        Player.Wait(1.1f);
        Assert.Equal(-300f, view.order_s.anchoredPosition.y);
        Player.Wait(7.5f);
        Assert.Equal(-300f, view.order_s.anchoredPosition.y);
        Player.Wait(1.6f);
        Assert.Equal(0f, view.order_s.anchoredPosition.y);
    }
}
