/*
 * Tests runtime route finding and its UI on the Campus fixture. The first frame should fill the
 * dropdowns. Picking a start and a destination should set name tags and marker materials, and the
 * route should then be built. Name tags should follow their points every frame. Picks go through
 * Campus helpers, and Campus.Route returns the route as point names, starting point first.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NavigationTests : SceneTest
{
    private static string[] Texts(Dropdown dropdown)
    {
        return dropdown.options.Select(option => option.text).ToArray();
    }

    private static string[] Materials(Campus campus)
    {
        // Material names of the three POIs, always in the order Library, Lab, Cafe.
        return new[] { "Library", "Lab", "Cafe" }.Select(poiName => campus.points[poiName].GetComponent<Renderer>().material.name).ToArray();
    }

    [Fact]
    public void StartListsPOIsByCategoryLeavingOutPathsAndDuplicates()
    {
        Campus campus = Campus.Build();
        // Adds a second Library in the Food category. The error stream is captured around the
        // first frame so the duplicate message can be checked.
        campus.AddPoint("Library", "POI: Food", new Vector3(0, 30, 0), NeighborBehaviour.PointTypes.POI);
        TextWriter error = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        Engine.PlayFrame();
        // Console.Error is restored right after the frame, so later output stays off the captured
        // writer.
        Console.SetError(error);

        Assert.Equal(new[] { "Library", "Lab", "Cafe" }, Texts(campus.navCanvas.startDropdown));
        Assert.Equal(new[] { "POI: Study", "POI: Food" }, Texts(campus.navCanvas.categoryDropdown));
        // The destinations first show the Study category. OnCategoryChanged(1) switches to Food,
        // which offers only Cafe because the duplicate Library is left out.
        Assert.Equal(new[] { "Library", "Lab" }, Texts(campus.navCanvas.destinationDropdown));
        campus.navCanvas.OnCategoryChanged(1);
        Assert.Equal(new[] { "Cafe" }, Texts(campus.navCanvas.destinationDropdown));
        Assert.Contains("Duplicated POI Name: Library", log.ToString());
    }

    [Fact]
    public void PickingPutsOneColouredNameTagEachAndTurnsTheMarkers()
    {
        Campus campus = ReadyCampus();
        campus.PickStart("Library");
        campus.PickDestination("Lab");
        // Picking Cafe after Lab replaces the destination tag and material, so two tags remain:
        // green for the start Library and red for Cafe.
        campus.PickDestination("Cafe");

        Transform nameTags = campus.nameTagCanvas.transform;
        Assert.Equal(2, nameTags.childCount);
        Assert.Equal((Color.green, "Library"), (nameTags.GetChild(0).GetComponent<Image>().color,
            nameTags.GetChild(0).GetComponentInChildren<Text>().text));
        Assert.Equal((Color.red, "Cafe"), (nameTags.GetChild(1).GetComponent<Image>().color,
            nameTags.GetChild(1).GetComponentInChildren<Text>().text));
        Assert.Equal(new[] { "Start", "Default", "End" }, Materials(campus));

        // Choosing the current start as destination turns Library into End and resets Cafe,
        // leaving no Start marker.
        campus.PickDestination("Library");
        Assert.Equal(new[] { "End", "Default", "Default" }, Materials(campus));
    }

    [Fact]
    public void NavigateDrawsTheRouteFromTheDestinationBackOrKeepsTheLineWithoutAWay()
    {
        Campus campus = ReadyCampus();
        campus.Pick("Library", "Lab");
        Assert.Equal(new[] { "Library", "P3", "P4", "Lab" }, campus.Route());

        // Cutting every link into Cafe leaves no way there, so the Library to Lab route from the
        // previous pick is expected to stay.
        foreach (NeighborBehaviour path in campus.points["Cafe"].neighbors)
            path.BlockNeighbor(campus.points["Cafe"], true);
        campus.Pick("Library", "Cafe");
        Assert.Equal(new[] { "Library", "P3", "P4", "Lab" }, campus.Route());
    }

    [Fact]
    public void NavigateTakesTheShortestRouteWhenALongerOneIsOpenedFirst()
    {
        // S to E over P is two edges of about 7.07 each, roughly 14.1 in total. The way through C1
        // to C4 runs 4.24, 3, 4, 3 and 4.24, roughly 18.5, even though its first step is the
        // shorter one.
        Campus campus = new Campus();
        foreach ((string poiName, float x, float y) in new[] { ("S", 0f, 0f), ("E", 10f, 0f) })
            campus.AddPoint(poiName, "POI: Test", new Vector3(x, y, 0), NeighborBehaviour.PointTypes.POI);
        foreach ((string poiName, float x, float y) in new[] { ("P", 5f, 5f), ("C1", 3f, -3f), ("C2", 3f, -6f), ("C3", 7f, -6f), ("C4", 7f, -3f) })
            campus.AddPoint(poiName, "Path:Test", new Vector3(x, y, 0), NeighborBehaviour.PointTypes.Path);
        // Clearing first drops any links made as points were added, so only the seven listed edges
        // exist, each one added in both directions.
        campus.navigation.DeleteAllNeighbors();
        foreach (string[] ends in new[] { "S-P", "P-E", "S-C1", "C1-C2", "C2-C3", "C3-C4", "C4-E" }.Select(edge => edge.Split('-')))
        {
            campus.points[ends[0]].AddAsNeighbor(campus.points[ends[1]]);
            campus.points[ends[1]].AddAsNeighbor(campus.points[ends[0]]);
        }
        Engine.PlayFrame();
        campus.Pick("S", "E");

        Assert.Equal(new[] { "S", "P", "E" }, campus.Route());
    }

    [Fact]
    public void NameTagsFollowTheirPointsEachFrame()
    {
        Campus campus = ReadyCampus();
        campus.Pick("Library", "Lab");
        campus.points["Lab"].transform.position = new Vector3(20, 2, 0);
        campus.mainCamera.transform.position = new Vector3(1, 1, -5);
        Engine.PlayFrame();

        // Each tag is expected at its point's position minus the camera's. For Lab, (20, 2, 0)
        // minus (1, 1, -5) gives (19, 1, 5).
        Assert.Equal(new Vector3(-1, -1, 5), campus.nameTagCanvas.transform.GetChild(0).position);
        Assert.Equal(new Vector3(19, 1, 5), campus.nameTagCanvas.transform.GetChild(1).position);
    }
}
