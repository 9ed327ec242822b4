/*
 * Tests the editor-side navigation graph on the Campus fixture. Scanning should link points both
 * ways, block pairs with a reason and keep duplicates out of every list. Each point's edit methods
 * should move a neighbour between neighbors, blocked and blackList. The clearing, renaming, gizmo
 * and obstacle margin commands are checked as well. Most tests start from PressEditorButtons, and
 * the gizmo test calls the private OnDrawGizmosSelected by reflection, then compares what
 * Gizmos.drawings recorded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GraphTests : SceneTest
{
    [Fact]
    public void ScanLinksPathsBothWaysAndBlocksWithReasons()
    {
        Campus campus = Campus.Build();
        // Desk is placed at the obstacle's own position, yet the test still expects it to link
        // with P1 both ways.
        NeighborBehaviour desk = campus.AddPoint("Desk", "POI: Study", campus.obstacle.transform.position,
            NeighborBehaviour.PointTypes.POI);
        campus.PressEditorButtons();
        Dictionary<string, NeighborBehaviour> points = campus.points;

        Assert.Contains(points["P3"], points["P1"].neighbors);
        Assert.Contains(points["P1"], points["P3"].neighbors);
        // Library, a POI, should keep only Path neighbours, and the POI Lab should land in its
        // blocked list with the reason text checked next.
        Assert.All(points["Library"].neighbors, neighbor => Assert.Equal(NeighborBehaviour.PointTypes.Path, neighbor.type));
        Assert.Contains(points["Lab"], points["Library"].blocked);
        Assert.Equal("A POI and can't connect to a PATH.", points["Library"].GetReason(points["Lab"]));
        // The blocked list is checked on P1 and the reason on P2, so both ends of the pair hold an
        // entry.
        Assert.Contains(points["P2"], points["P1"].blocked);
        Assert.Equal("The way is blocked by obstacle Hall.", points["P2"].GetReason(points["P1"]));
        Assert.Contains(points["P1"], desk.neighbors);
        Assert.Contains(desk, points["P1"].neighbors);
        // A list equal to its Distinct form means no point appears twice in any neighbour list.
        Assert.All(points.Values, point => Assert.Equal(point.neighbors.Distinct(), point.neighbors));

        // A rescan after blacklisting keeps P3 out of P1's neighbours and moves it to blocked,
        // with a reason that names P1.
        points["P1"].SendToBlackList(points["P3"]);
        campus.navigation.ScanAllNeighbors();
        Assert.Contains(points["P3"], points["P1"].blocked);
        Assert.Equal("On P1's black list.", points["P3"].GetReason(points["P1"]));
    }

    [Fact]
    public void EditingAPointMovesNeighborsBetweenItsLists()
    {
        Campus campus = ScannedCampus();
        NeighborBehaviour p1 = campus.points["P1"];
        NeighborBehaviour p3 = campus.points["P3"];

        p1.BlockNeighbor(p3, true);
        Assert.Equal((false, true), (p1.neighbors.Contains(p3), p1.blocked.Contains(p3)));
        p1.BlockNeighbor(p3, false);
        Assert.Equal((true, false), (p1.neighbors.Contains(p3), p1.blocked.Contains(p3)));
        // After blocking with true and then unblocking, no reason is stored for P3, so the lookup
        // throws.
        Assert.Throws<KeyNotFoundException>(() => p1.GetReason(p3));

        p1.SendToBlackList(p3);
        Assert.Equal((false, true), (p1.neighbors.Contains(p3), p1.blackList.Contains(p3)));
        p1.RemoveFromBlackList(p3);
        Assert.Equal((true, false), (p1.neighbors.Contains(p3), p1.blackList.Contains(p3)));

        // The test expects the first reason, Closed, to remain after the pair is unblocked and
        // then blocked again with a different reason.
        p1.BlockNeighbor(p3, "Closed.");
        p1.BlockNeighbor(p3, false);
        p1.BlockNeighbor(p3, "Flooded.");
        Assert.Equal("Closed.", p1.GetReason(p3));
    }

    [Fact]
    public void DeleteAllNeighborsAndClearBlackListsEmptyEveryList()
    {
        Campus campus = ScannedCampus();
        campus.points["P1"].SendToBlackList(campus.points["P3"]);
        campus.navigation.DeleteAllNeighbors();
        campus.navigation.ClearBlackLists();

        // Concatenating the four collections checks that all of them are empty for every point in
        // a single assertion.
        Assert.All(campus.points.Values, point => Assert.Empty(point.neighbors.Concat(point.blocked).Concat(point.blackList)
            .Concat(point.blockReasons.Keys)));
    }

    [Fact]
    public void RenameAndSortNamesByTagAndOrdersThePoints()
    {
        Transform pois = ScannedCampus().navigation.transform.Find("POIs");

        // Children of POIs are expected to be renamed "(tag) name" and ordered by tag first, Food
        // then Study then Walk, then by name within each tag.
        Assert.Equal(new[] { "(Food) Cafe", "(Study) Lab", "(Study) Library", "(Walk) P1", "(Walk) P2", "(Walk) P3", "(Walk) P4" },
            Enumerable.Range(0, pois.childCount).Select(i => pois.GetChild(i).name));
    }

    [Fact]
    public void ToggledGizmosDrawNeighborLinesInCyclingColoursAndTheScanRadius()
    {
        Campus campus = ScannedCampus();
        NeighborBehaviour cafe = campus.points["Cafe"];

        // With lines on and the radius off, Cafe draws one red line ending at each neighbour's
        // position and nothing else.
        campus.navigation.ShowHideLines();
        DrawSelected(cafe);
        Assert.Equal(cafe.neighbors.Select(neighbor => (Color.red, neighbor.transform.position)),
            Gizmos.drawings.Select(drawing => (drawing.color, drawing.to)));

        campus.navigation.IdAllNeighbors();
        campus.navigation.ShowHideRadius();
        DrawSelected(cafe);
        // After IdAllNeighbors, the first four drawings cycle through red, blue, green and yellow.
        // The last drawing is the blue scan radius of 100.
        Assert.Equal(new[] { Color.red, Color.blue, Color.green, Color.yellow, Color.blue }, Gizmos.drawings.Select(drawing => drawing.color));
        Assert.Equal(100, Gizmos.drawings.Last().radius);

        // A second toggle of each option turns it off, so nothing is drawn.
        campus.navigation.ShowHideLines();
        campus.navigation.ShowHideRadius();
        DrawSelected(cafe);
        Assert.Empty(Gizmos.drawings);
    }

    /// <summary>
    /// The editor's message to the selected point.
    /// </summary>
    private static void DrawSelected(NeighborBehaviour point)
    {
        // Clearing first leaves only this call's drawings to compare.
        Gizmos.drawings.Clear();
        typeof(NeighborBehaviour).GetMethod("OnDrawGizmosSelected", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(point, null);
    }

    [Fact]
    public void ObstacleMarginsGiveAFreshBoxEachTime()
    {
        Campus campus = Campus.Build();
        campus.navigation.SetObstacleMargins(2);
        campus.navigation.SetObstacleMargins(3);

        // Margins 2 and then 3 leave a single BoxCollider whose size follows the last call only.
        Assert.Equal(new Vector3(4, 4, 4), Assert.Single(campus.obstacle.GetComponentsInChildren<BoxCollider>()).size);
    }
}
