// Tests of the rules under the jobs that need no panel: colours, singletons, orders and icons.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RulesTests
{
    /// <summary>
    /// A fresh subclass, so Exists starts false whatever singletons other tests made.
    /// </summary>
    class Counter : MySingleton<Counter>
    {
    }

    [Fact]
    public void ColourHelpersReadAndWriteHex()
    {
        var green = ColorEX.CreateColor("#7FBF3F");
        // Each hex pair is divided by 255, so 7F gives 127/255, and alpha defaults to 1.
        Assert.Equal((127f / 255, 191f / 255, 63f / 255, 1f), (green.r, green.g, green.b, green.a));
        // The extension form takes lowercase digits with no leading '#'.
        var same = new Color().CreateColor("7fbf3f");
        Assert.Equal((green.r, green.g, green.b), (same.r, same.g, same.b));
        // A five-digit string gives a red channel of 0.
        Assert.Equal(0f, ColorEX.CreateColor("#12345").r);
        var grey = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        Assert.Equal(grey, grey.CloneColor());
        // 0.5 × 255 = 127.5 is written as 7F, so the half is dropped rather than rounded up to 80.
        Assert.Equal("7F7F7F", grey.ToX6String());
        Assert.Equal("7F7F7F7F", grey.ToX8String());
    }

    [Fact]
    public void SingletonHasOneInstance()
    {
        Assert.False(Counter.Exists);
        Assert.Same(Counter.Instance, Counter.Instance);
        Assert.True(Counter.Exists);
    }

    [Fact]
    public void CheckOrderIgnoresOrderButNotCountOrForeignIds()
    {
        var manager = ResourcesManager.instance;
        manager.OrderIdList = new List<int> { 101, 201, 301 };
        // Order does not matter, but a missing id or an id outside the order fails.
        Assert.True(manager.CheckOrder(new List<int> { 301, 101, 201 }));
        Assert.False(manager.CheckOrder(new List<int> { 101, 201 }));
        Assert.False(manager.CheckOrder(new List<int> { 101, 201, 302 }));
    }

    [Fact]
    public void MissingIconGivesAnEmptySprite()
    {
        // A missing file still gives a sprite, one with zero width.
        var sprite = ResourcesManager.instance.LoadIcon(Path.Combine(Application.streamingAssetsPath, "Mask/none_l.png"));
        Assert.NotNull(sprite);
        Assert.Equal(0f, sprite.rect.width);
    }
}

public class OrderTests
{
    /// <summary>
    /// Loads the data and fills MaterialList with every Mask-type entry, so CustomsPass has a shelf
    /// to draw from without any panel.
    /// </summary>
    static ResourcesManager LoadedManager()
    {
        UnityEngine.Player.Clear();
        var manager = ResourcesManager.instance;
        manager.LoadData(null);
        manager.MaterialList.AddRange(manager.ResDataList.Where(d => d.Restype == (int)ResourcesType.Mask));
        return manager;
    }

    [Fact]
    public void LevelOneOrderHasNoToiletAndAnOpenMaterial()
    {
        var manager = LoadedManager();
        var open = manager.MaterialList.Take(3).Select(d => d.ResId).ToList();
        // The order is random, so it is drawn thirty times.
        for (int i = 0; i < 30; i++)
        {
            manager.CustomsPass(1, null);
            var types = manager.OrderIdList.Select(id => manager.ResDataList.Find(d => d.ResId == id).Restype).ToList();
            Assert.DoesNotContain((int)ResourcesType.Toilet, types);
            Assert.Contains(manager.OrderIdList[0], open);
        }
    }

    [Fact]
    public void NoOrderRepeatsAnId()
    {
        var manager = LoadedManager();
        for (int level = 1; level <= 7; level++)
        {
            for (int i = 0; i < 10; i++)
            {
                List<int> order = null;
                // The callback captures the order; if it is not called, order stays null and Count
                // throws.
                manager.CustomsPass(level, ids => order = ids);
                Assert.Equal(order.Count, order.Distinct().Count());
            }
        }
    }

    [Fact]
    public void LevelEightCallsNothingBack()
    {
        var manager = LoadedManager();
        bool called = false;
        // Level eight must never invoke the callback.
        manager.CustomsPass(8, ids => called = true);
        Assert.False(called);
    }
}
