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
    static ResourcesManager Manager => ResourcesManager.instance;

    static void LoadScene()
    {
        Player.Clear();
        Program.LoadScene();
        Player.Frame();
    }

    static GameView StartGame()
    {
        LoadScene();
        Player.Click("Button_Start");
        return UIKit.GetPanel<GameView>();
    }

    static ResData Data(int id) => Manager.ResDataList.Find(d => d.ResId == id);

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

    static int Tool() => Manager.OrderIdList.First(id => Data(id).Restype == (int)ResourcesType.Treater);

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
        Assert.Equal(new[] { 1, 2, 3 }, order.Select(id => Data(id).Restype));
        Assert.Equal(3, view.order_s.childCount);
        Assert.Same(view.facialCleanser.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite, view.showIcon.sprite);
        var frame = view.Gif.sprite.texture;
        Player.Wait(0.3f);
        Assert.NotSame(frame, view.Gif.sprite.texture);
    }
}
