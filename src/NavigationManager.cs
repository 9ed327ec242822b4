/*
 * Reads the named points under this object into a lookup at Start and publishes their names, both
 * as one list and grouped by tag. It then turns menu selections into an A* search over the
 * NeighborBehaviour graph. A from/to pair first raises OnDestPOISelected so each enabled point
 * sets its heuristic and resets its walked cost; CalculatePath then runs and draws the route into
 * this object's LineRenderer. A single from or to pick places a colored screen tag, which Update
 * keeps over the point, and announces the point's position. The public tools apply one setting to
 * every child point.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NavigationManager : MonoBehaviour
{
    public delegate void DestPOISelected(NeighborBehaviour endPOI);
    public static event DestPOISelected OnDestPOISelected;

    public delegate void EndPOISelected(Vector3 endPOI);
    public static event EndPOISelected OnEndPOISelected;

    public delegate void StartPOISelected(Vector3 startPOI);
    public static event StartPOISelected OnStartPOISelected;

    public delegate void POIListed(List<string> poiNames);
    public static event POIListed OnPOIListed;

    public delegate void CatPOIListed(Dictionary<string, List<string>> catPOIList);
    public static event CatPOIListed OnCatPOIListed;

    /// <summary>
    /// Scales every world distance before rounding, both the walked cost here and the heuristic in
    /// NeighborBehaviour, so the two stay comparable; e.g. a 3.6-unit edge costs 4 at factor 1 and
    /// 36 at factor 10.
    /// </summary>
    [HideInInspector]
    public static int factor = 1;

    [HideInInspector]
    public NeighborBehaviour startPOI;

    [HideInInspector]
    public NeighborBehaviour endPOI;

    [Header("Name Tags")]
    public Canvas nameTagCanvas;
    public GameObject nameTagPrefab;
    public Color startTagColor;
    public Color endTagColor;

    private List<NeighborBehaviour> openList;
    private List<NeighborBehaviour> closeList;
    /// <summary>
    /// Name-to-point lookup built in Start for non-Path points; the selection handlers index it
    /// directly, so an unknown name throws KeyNotFoundException.
    /// </summary>
    private Dictionary<string, NeighborBehaviour> poiList;
    private List<string> poiNames;
    private Dictionary<string, List<string>> catPOIList;
    /// <summary>
    /// Manager-level toggles; each tool flips one and pushes the same value to all points, so the
    /// points end up uniform even if they differed before.
    /// </summary>
    private bool curIDNeighbors;
    private bool curRadiusVisib;
    private bool curShowLines;

    private GameObject startTag;
    private GameObject endTag;

    private void OnEnable()
    {
        NavCanvasBehaviour.OnPOIsSelected += OnPOIsSelectedHandler;
        NavCanvasBehaviour.OnFromPOISelected += OnFromPOISelectedHandler;
        NavCanvasBehaviour.OnToPOISelected += OnToPOISelectedHandler;
    }

    private void OnDisable()
    {
        NavCanvasBehaviour.OnPOIsSelected -= OnPOIsSelectedHandler;
        NavCanvasBehaviour.OnFromPOISelected -= OnFromPOISelectedHandler;
        NavCanvasBehaviour.OnToPOISelected -= OnToPOISelectedHandler;
    }

    /// <summary>
    /// Replaces any earlier end tag with a fresh one colored and labeled for the new end, then
    /// announces its world position so listeners such as POIColorChanger can recolor the point.
    /// </summary>
    private void OnToPOISelectedHandler(string poiName)
    {
        endPOI = poiList[poiName];

        Destroy(endTag);
        endTag = Instantiate(nameTagPrefab, nameTagCanvas.transform);
        endTag.GetComponent<Image>().color = endTagColor;
        endTag.GetComponentInChildren<Text>().text = endPOI.poiName;

        OnEndPOISelected.Invoke(poiList[poiName].transform.position);
    }

    private void OnFromPOISelectedHandler(string poiName)
    {
        startPOI = poiList[poiName];

        Destroy(startTag);
        startTag = Instantiate(nameTagPrefab, nameTagCanvas.transform);
        startTag.GetComponent<Image>().color = startTagColor;
        startTag.GetComponentInChildren<Text>().text = startPOI.poiName;

        OnStartPOISelected.Invoke(poiList[poiName].transform.position);
    }

    /// <summary>
    /// Order matters: OnDestPOISelected runs first because it makes each subscribed point compute
    /// its heuristic to the new end and reset walkedDistance to 0, and CalculatePath reads both,
    /// including on startPOI.
    /// </summary>
    private void OnPOIsSelectedHandler(string from, string to)
    {
        startPOI = poiList[from];
        endPOI = poiList[to];

        OnDestPOISelected.Invoke(endPOI);
        CalculatePath();
    }

    private void Start()
    {
        poiList = new Dictionary<string, NeighborBehaviour>();
        poiNames = new List<string>();
        catPOIList = new Dictionary<string, List<string>>();

        // Active children only; the points under this object are the whole graph.
        NeighborBehaviour[] allPoiScripts = GetComponentsInChildren<NeighborBehaviour>();

        foreach (NeighborBehaviour curPoI in allPoiScripts)
        {
            // On a repeated name the first point found keeps it, and later ones are logged and
            // left out of every list.
            if (poiNames.Contains(curPoI.poiName))
            {
                Debug.LogError("Duplicated POI Name: " + curPoI.poiName);
                continue;
            }
            // Path points only carry routes and are never offered for selection; POI and Entrance
            // points are listed and grouped under their tag.
            if (curPoI.type != NeighborBehaviour.PointTypes.Path)
            {
                poiList.Add(curPoI.poiName, curPoI);
                poiNames.Add(curPoI.poiName);

                if (!catPOIList.ContainsKey(curPoI.tag))
                    catPOIList.Add(curPoI.tag, new List<string>());

                catPOIList[curPoI.tag].Add(curPoI.poiName);
            }
        }
        OnPOIListed.Invoke(poiNames);
        OnCatPOIListed.Invoke(catPOIList);
    }

    private void Update()
    {
        // Reprojects each frame so the screen tag follows its point as the camera moves; this
        // needs Camera.main to exist.
        if (startTag != null)
            startTag.transform.position = Camera.main.WorldToScreenPoint(startPOI.transform.position);

        if (endTag != null)
            endTag.transform.position = Camera.main.WorldToScreenPoint(endPOI.transform.position);

    }
    /// <summary>
    /// A* search from startPOI to endPOI over the neighbors lists, relying on costs prepared by
    /// OnDestPOISelected. If the open list empties first, only a log is written and the previous
    /// line stays drawn.
    /// </summary>
    public void CalculatePath()
    {
        openList = new List<NeighborBehaviour>();
        closeList = new List<NeighborBehaviour>();

        openList.Add(startPOI);
        startPOI.weightedValue = startPOI.heuristicDistance;

        while (openList.Count > 0)
        {
            // Re-sorting on each pass keeps the node with the lowest walked-plus-heuristic cost at
            // index 0; e.g. with weights 34, 21 and 40, the 21 node is popped first.
            if (openList.Count > 1)
                openList.Sort((x, y) => x.weightedValue.CompareTo(y.weightedValue));

            NeighborBehaviour lightestNeighbor = openList[0];
            openList.Remove(lightestNeighbor);
            closeList.Add(lightestNeighbor);

            // Other POIs are closed but never expanded, so a route can end at a POI but never pass
            // through one; Entrance and Path points are expanded.
            if (lightestNeighbor.type == NeighborBehaviour.PointTypes.POI &&
                lightestNeighbor != startPOI && lightestNeighbor != endPOI)
                continue;

            if (lightestNeighbor == endPOI)
            {
                Debug.Log("End reached!!!");
                DrawLine(ReturnShortestPath());
                return;
            }

            foreach (NeighborBehaviour curNeighborScript in lightestNeighbor.neighbors)
            {
                if (closeList.Contains(curNeighborScript))
                    continue;
                // Newly discovered node: cost is lightestNeighbor.walkedDistance plus the edge, as in
                // the relaxation below.
                if (!openList.Contains(curNeighborScript))
                {
                    curNeighborScript.bestParent = lightestNeighbor;
                    curNeighborScript.walkedDistance = lightestNeighbor.walkedDistance + Mathf.RoundToInt 
                        ((curNeighborScript.transform.position - lightestNeighbor.transform.position).magnitude * factor);
                    curNeighborScript.weightedValue = curNeighborScript.walkedDistance + curNeighborScript.heuristicDistance;
                    openList.Add(curNeighborScript);
                    continue;
                }
                
                // Relaxation for a node that is already open: with a lightest walked cost of 10
                // and a 3.6-unit edge, the new cost is 14; if the node held 17, it takes 14, a
                // weight of 14 plus its heuristic, and this parent.
                int newWD = lightestNeighbor.walkedDistance + Mathf.RoundToInt
                    ((curNeighborScript.transform.position - lightestNeighbor.transform.position).magnitude * factor);
                
                if (newWD < curNeighborScript.walkedDistance)
                {
                    curNeighborScript.walkedDistance = newWD;
                    curNeighborScript.weightedValue = newWD + curNeighborScript.heuristicDistance;
                    curNeighborScript.bestParent = lightestNeighbor;
                }
            }
        }

        Debug.Log("No path found!!!");
    }

    private List<NeighborBehaviour> ReturnShortestPath()
    {
        // Walks bestParent links back from the end, so the list runs from end to start; when start
        // equals end it holds only startPOI.
        List<NeighborBehaviour> path = new List<NeighborBehaviour>();
        NeighborBehaviour curPoi = endPOI;

        while (curPoi != startPOI)
        {
            path.Add(curPoi);
            curPoi = curPoi.bestParent;
        }

        path.Add(startPOI);

        return path;
    }

    private void DrawLine(List<NeighborBehaviour> path)
    {
        // Needs a LineRenderer on this object; positionCount is set first so indices 0 to Count-1
        // are valid and leftover points from a longer route are dropped.
        LineRenderer lineRend = GetComponent<LineRenderer>();
        lineRend.positionCount = path.Count;
        for (int i = 0; i < path.Count; i++)
            lineRend.SetPosition(i, path[i].transform.position);
    }

    public void ScanAllNeighbors()
    {
        NeighborBehaviour[] allPoiScripts = GetComponentsInChildren<NeighborBehaviour>();

        foreach (NeighborBehaviour curPoI in allPoiScripts)
            curPoI.ScanForNeighbors();
    }

    public void RenameAndSort()
    {
        // Expects a child named POIs; only its direct children are renamed and reordered.
        Transform poisTR = transform.Find("POIs");

        List<Transform> allPOI = new List<Transform>();

        // Iterates backward because detaching a child shrinks childCount and shifts the later
        // indices.
        for (int i = poisTR.childCount - 1; i >= 0; i--)
        {
            Transform curPoi = poisTR.GetChild(i);

            curPoi.GetComponent<NeighborBehaviour>().RenamePOIGO();
            allPOI.Add(curPoi);
            curPoi.parent = null;
        }

        // Reparenting in this order appends each child as the last sibling, so sibling order ends
        // up matching the culture-aware name sort.
        allPOI.Sort((t1, t2) => t1.name.CompareTo(t2.name));

        foreach (Transform curPoi in allPOI)
            curPoi.parent = poisTR;
    }

    public void IdAllNeighbors()
    {
        curIDNeighbors = !curIDNeighbors;

        NeighborBehaviour[] allPoiScripts = GetComponentsInChildren<NeighborBehaviour>();

        foreach (NeighborBehaviour curPoI in allPoiScripts)
            curPoI.idNeighbors = curIDNeighbors;
    }

    public void ShowHideLines()
    {
        curShowLines = !curShowLines;

        NeighborBehaviour[] allPoiScripts = GetComponentsInChildren<NeighborBehaviour>();

        foreach (NeighborBehaviour curPoI in allPoiScripts)
            curPoI.showLines = curShowLines;
    }

    /// <summary>
    /// Clears links, blocks and reasons but keeps blackList, so the next scan re-applies the
    /// black-listed blocks; ClearBlackLists does the reverse.
    /// </summary>
    public void DeleteAllNeighbors()
    {
        NeighborBehaviour[] allPoiScripts = GetComponentsInChildren<NeighborBehaviour>();

        foreach (NeighborBehaviour curPoI in allPoiScripts)
        {
            curPoI.neighbors = new List<NeighborBehaviour>();
            curPoI.blocked = new List<NeighborBehaviour>();
            curPoI.blockReasons = new Dictionary<NeighborBehaviour, string>();
        }
    }

    public void ClearBlackLists()
    {
        NeighborBehaviour[] allPoiScripts = GetComponentsInChildren<NeighborBehaviour>();

        foreach (NeighborBehaviour curPoI in allPoiScripts)
            curPoI.blackList = new List<NeighborBehaviour>();
    }

    public void ShowHideRadius()
    {
        curRadiusVisib = !curRadiusVisib;

        NeighborBehaviour[] allPoiScripts = GetComponentsInChildren<NeighborBehaviour>();

        foreach (NeighborBehaviour curPoI in allPoiScripts)
            curPoI.showScanRadius = curRadiusVisib;
    }

    /// <summary>
    /// DestroyImmediate removes the old BoxCollider at once, so the margin is added to a freshly
    /// added collider rather than to an earlier enlarged one; e.g. margin 0.5 turns a size of 2
    /// into 2.5 on each axis, 0.25 per face.
    /// </summary>
    public void SetObstacleMargins(float margin)
    {
        GameObject[] allObstacles = GameObject.FindGameObjectsWithTag("Obstacle");
        foreach (GameObject curObstacle in allObstacles)
        {
            DestroyImmediate(curObstacle.GetComponent<BoxCollider>());
            curObstacle.AddComponent<BoxCollider>().size += Vector3.one * margin;
        }
    }
}
