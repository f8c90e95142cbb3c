using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The city generators (J17): weighted node grids with node and mass objects placed by weight and height.
public class CityTests
{
    static List<Transform> Placed(string name, float fromX, float toX) =>
        Engine.Named(name).Select(o => o.transform).Where(t => t.position.x >= fromX && t.position.x < toX).ToList();

    // In one generator's region: node objects of every weight, one or more of the heaviest, masses as tall as
    // twice their height, and the tallest mass beside a weight-4 node.
    static void AssertCity(float fromX, float toX, float nodeSpacing)
    {
        var heaviest = Placed("Node4(Clone)", fromX, toX);
        Assert.NotEmpty(heaviest);
        Assert.All(new[] { "Node1(Clone)", "Node2(Clone)", "Node3(Clone)" }, n => Assert.NotEmpty(Placed(n, fromX, toX)));
        var masses = Placed("Mass(Clone)", fromX, toX);
        Assert.NotEmpty(masses);
        Assert.All(masses, m => Assert.Equal(m.position.y * 2, m.localScale.y, 3));
        var tallest = masses.OrderByDescending(m => m.position.y).First();
        Assert.Contains(heaviest, n => (new Vector2(n.position.x, n.position.z) - new Vector2(tallest.position.x, tallest.position.z)).magnitude <= nodeSpacing * 1.5f);
        var lowest = masses.OrderBy(m => m.position.y).First();
        Assert.True(lowest.position.y < tallest.position.y / 4);
    }

    [Fact]
    public void GridCityPlacesNodesAndMassesByWeight()
    {
        Play.Scene("City", "seed 3", "frames 1");
        Assert.Single(Placed("Node4(Clone)", -300, -100));
        AssertCity(-300, -100, 8);
    }

    [Fact]
    public void RingCityPlacesNodesMassesAndRoads()
    {
        Play.Scene("City", "seed 3", "frames 1");
        AssertCity(-100, 100, 8);
        Assert.NotEmpty(Placed("Road(Clone)", -100, 100));
    }

    [Fact]
    public void ThirdCityIsBuiltTheSameWay()
    {
        Play.Scene("City", "seed 3", "frames 1");
        AssertCity(100, 300, 8);
        Assert.NotEmpty(Placed("Road(Clone)", 100, 300));
    }
}
