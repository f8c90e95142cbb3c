using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The city generators (J17): weighted node grids with node and mass objects placed by weight and height.
public class CityTests
{
    /// <summary>
    /// The x range is half-open, so neighbouring regions (-300, -100, 100, 300, 500) never share an
    /// object.
    /// </summary>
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
        // Height is twice the centre's y, so a mass at y 6 is 12 tall.
        Assert.All(masses, m => Assert.Equal(m.position.y * 2, m.localScale.y, 3));
        var tallest = masses.OrderByDescending(m => m.position.y).First();
        // With a node spacing of 8, the weight-4 node must lie within 12 units of the tallest mass
        // in x and z.
        Assert.Contains(heaviest, n => (new Vector2(n.position.x, n.position.z) - new Vector2(tallest.position.x, tallest.position.z)).magnitude <= nodeSpacing * 1.5f);
        var lowest = masses.OrderBy(m => m.position.y).First();
        Assert.True(lowest.position.y < tallest.position.y / 4);
    }

    [Fact]
    public void GridCityPlacesNodesAndMassesByWeight()
    {
        // Seed 3 makes the placement repeatable. The grid city has exactly one weight-4 node.
        Play.Scene("City", "seed 3", "frames 1");
        Assert.Single(Placed("Node4(Clone)", -300, -100));
        AssertCity(-300, -100, 8);
    }

    // A copy of the ring generator with a city of its centre alone on a 5 x 5 grid spreads the weights evenly up to
    // the grid's edges, and no further, the heaviest node where it stands.
    static void AssertWithinTheGrid<T>(Host host, string generator) where T : Component
    {
        // dynamic lets the same fields be set on either generator type. The copy at x 400 falls in
        // the 300 to 500 region, clear of the scene's own cities.
        dynamic small = Object.Instantiate(Engine.Find(generator), new Vector3(400, 0, 0), Quaternion.identity).GetComponent<T>();
        small.cityRadius = 3;
        small.ringCount = 0;
        Play.Run(host, "frames 1");
        // These 21 nodes are all that the 300 to 500 region holds.
        Assert.Equal(new[] { 8, 8, 4, 1 }, new[] { "Node1", "Node2", "Node3", "Node4" }.Select(n => Placed(n + "(Clone)", 300, 500).Count));
        Assert.Equal(new Vector3(400, 0, 0), Placed("Node4(Clone)", 300, 500)[0].position);
    }

    [Fact]
    public void RingCityPlacesNodesMassesAndRoads()
    {
        var host = Play.Scene("City", "seed 3", "frames 1");
        AssertCity(-100, 100, 8);
        Assert.NotEmpty(Placed("Road(Clone)", -100, 100));
        AssertWithinTheGrid<CityFormTest2>(host, "CityRing");
    }

    [Fact]
    public void ThirdCityIsBuiltTheSameWay()
    {
        var host = Play.Scene("City", "seed 3", "frames 1");
        AssertCity(100, 300, 8);
        Assert.NotEmpty(Placed("Road(Clone)", 100, 300));
        AssertWithinTheGrid<CityFormTest3>(host, "CityRing3");
    }
}
