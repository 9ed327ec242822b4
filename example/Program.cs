/*
 * Builds the campus and prepares it with the editor's buttons, then plays a frame. It prints each
 * category's destinations, makes one start and destination pick, and plays another frame. Last, it
 * prints the drawn route, the name tags and each marker's material.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the map scene: builds the campus, presses the editor's buttons, plays
/// the frames and a user's picks, and prints what the scene shows.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Campus campus = Campus.Build();
        campus.PressEditorButtons();
        Engine.PlayFrame();

        // Pick later selects the destination's own category again, so the category left selected
        // by this loop does not matter.
        Dropdown categories = campus.navCanvas.categoryDropdown;
        for (int i = 0; i < categories.options.Count; i++)
        {
            campus.navCanvas.OnCategoryChanged(i);
            Console.WriteLine(categories.options[i].text + ": " +
                string.Join(", ", campus.navCanvas.destinationDropdown.options.Select(option => option.text)));
        }

        Dropdown starts = campus.navCanvas.startDropdown;
        // Without arguments, the first two start options serve as start and destination; the
        // destination must be a key of campus.points, since PickDestination looks up its tag.
        campus.Pick(args.Length > 0 ? args[0] : starts.options[0].text, args.Length > 1 ? args[1] : starts.options[1].text);
        Engine.PlayFrame();

        Console.WriteLine("Route: " + string.Join(" -> ", campus.Route()));
        for (int i = 0; i < campus.nameTagCanvas.transform.childCount; i++)
        {
            Transform nameTag = campus.nameTagCanvas.transform.GetChild(i);
            Console.WriteLine("Name tag " + nameTag.GetComponentInChildren<Text>().text + " at " + nameTag.position);
        }
        foreach (POIColorChanger marker in UnityEngine.Object.FindObjectsOfType<POIColorChanger>())
            Console.WriteLine("Marker " + marker.GetComponent<NeighborBehaviour>().poiName + ": " +
                marker.GetComponent<Renderer>().material.name);
    }
}
