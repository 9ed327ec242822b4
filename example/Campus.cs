using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The map scene as the editor lays it out: the main camera, the name-tag canvas and prefab, the
/// navigation objects, and the points of a small campus around one obstacle.
/// </summary>
public class Campus
{
    public Camera mainCamera;
    public Canvas nameTagCanvas;
    public NavigationManager navigation;
    public NavCanvasBehaviour navCanvas;
    public GameObject obstacle;
    public Dictionary<string, NeighborBehaviour> points = new Dictionary<string, NeighborBehaviour>();

    private readonly Transform pois;
    private readonly Material[] materials = { new Material { name = "Default" }, new Material { name = "Start" },
        new Material { name = "End" } };

    /// <summary>
    /// Everything but the points and the obstacle.
    /// </summary>
    public Campus()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 0, -10);
        mainCamera = cameraObject.AddComponent<Camera>();
        nameTagCanvas = new GameObject("Canvas").AddComponent<Canvas>();

        GameObject nameTag = new GameObject("NameTag");
        nameTag.AddComponent<Image>();
        new GameObject("Label").AddComponent<Text>().transform.parent = nameTag.transform;

        GameObject navObject = new GameObject("Navigation");
        navObject.AddComponent<LineRenderer>();
        navigation = navObject.AddComponent<NavigationManager>();
        navigation.nameTagCanvas = nameTagCanvas;
        navigation.nameTagPrefab = nameTag;
        navigation.startTagColor = Color.green;
        navigation.endTagColor = Color.red;
        pois = new GameObject("POIs").transform;
        pois.parent = navObject.transform;

        navCanvas = new GameObject("NavCanvas").AddComponent<NavCanvasBehaviour>();
        navCanvas.startDropdown = new GameObject("Start").AddComponent<Dropdown>();
        navCanvas.categoryDropdown = new GameObject("Category").AddComponent<Dropdown>();
        navCanvas.destinationDropdown = new GameObject("Destination").AddComponent<Dropdown>();
    }

    /// <summary>
    /// Three POIs, with a wall between the Library and the Lab, and four Path points around it.
    /// </summary>
    public static Campus Build()
    {
        Campus campus = new Campus();
        campus.AddPoint("Library", "POI: Study", new Vector3(0, 0, 0), NeighborBehaviour.PointTypes.POI);
        campus.AddPoint("Lab", "POI: Study", new Vector3(20, 0, 0), NeighborBehaviour.PointTypes.POI);
        campus.AddPoint("Cafe", "POI: Food", new Vector3(10, 15, 0), NeighborBehaviour.PointTypes.POI);
        campus.AddPoint("P1", "Path:Walk", new Vector3(5, 0, 0), NeighborBehaviour.PointTypes.Path);
        campus.AddPoint("P2", "Path:Walk", new Vector3(15, 0, 0), NeighborBehaviour.PointTypes.Path);
        campus.AddPoint("P3", "Path:Walk", new Vector3(5, 6, 0), NeighborBehaviour.PointTypes.Path);
        campus.AddPoint("P4", "Path:Walk", new Vector3(15, 6, 0), NeighborBehaviour.PointTypes.Path);

        campus.obstacle = new GameObject("Hall");
        campus.obstacle.tag = "Obstacle";
        campus.obstacle.transform.position = new Vector3(10, 0, 0);
        campus.obstacle.AddComponent<BoxCollider>().size = new Vector3(2, 8, 2);
        return campus;
    }

    /// <summary>
    /// A point under "POIs" with its sphere collider; a POI also gets a renderer and a marker.
    /// </summary>
    public NeighborBehaviour AddPoint(string poiName, string tag, Vector3 position, NeighborBehaviour.PointTypes type)
    {
        GameObject point = new GameObject(poiName);
        point.tag = tag;
        point.transform.position = position;
        point.transform.parent = pois;
        point.AddComponent<SphereCollider>();
        NeighborBehaviour script = point.AddComponent<NeighborBehaviour>();
        script.poiName = poiName;
        script.type = type;
        if (type == NeighborBehaviour.PointTypes.POI)
        {
            point.AddComponent<Renderer>();
            POIColorChanger marker = point.AddComponent<POIColorChanger>();
            marker.defaultMat = materials[0];
            marker.startMat = materials[1];
            marker.endMat = materials[2];
        }
        points[poiName] = script;
        return script;
    }

    /// <summary>
    /// The scene editor's buttons, in the order that prepares a map.
    /// </summary>
    public void PressEditorButtons()
    {
        navigation.DeleteAllNeighbors();
        navigation.ClearBlackLists();
        navigation.ScanAllNeighbors();
        navigation.RenameAndSort();
    }

    /// <summary>
    /// Picks the start and the destination in the dropdowns as a user would, then presses navigate.
    /// </summary>
    public void Pick(string from, string to)
    {
        PickStart(from);
        PickDestination(to);
        navCanvas.OnNavigatePressed();
    }

    public void PickStart(string poiName)
    {
        navCanvas.OnStartChanged(Select(navCanvas.startDropdown, poiName));
    }

    public void PickDestination(string poiName)
    {
        navCanvas.OnCategoryChanged(Select(navCanvas.categoryDropdown, points[poiName].tag));
        navCanvas.OnDestinationChanged(Select(navCanvas.destinationDropdown, poiName));
    }

    private static int Select(Dropdown dropdown, string text)
    {
        dropdown.value = dropdown.options.FindIndex(option => option.text == text);
        return dropdown.value;
    }

    /// <summary>
    /// The route that the line draws, as the points' names from start to end.
    /// </summary>
    public List<string> Route()
    {
        LineRenderer line = navigation.GetComponent<LineRenderer>();
        return Enumerable.Range(0, line.positionCount).Reverse().Select(i => points.Values
            .First(point => point.transform.position.Equals(line.GetPosition(i))).poiName).ToList();
    }
}
