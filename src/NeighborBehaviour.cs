/*
 * A node of the navigation graph that builds its own links. ScanForNeighbors finds other points
 * within scanRange, rejects pairs whose straight line crosses an Obstacle-tagged collider, and
 * records each accepted link or block on both ends. Black-listed points are blocked both ways on
 * every scan, and blockReasons keeps the first reason given per blocked point for GetReason.
 * NavigationManager's CalculatePath writes the search fields, and the heuristic is reset through
 * OnDestPOISelected.
 */
using System.Collections.Generic;
using UnityEngine;

public class NeighborBehaviour : MonoBehaviour
{
    public enum PointTypes { POI, Path, Entrance };
    public PointTypes type;
    [HideInInspector]
    public bool showScanRadius;
    [HideInInspector]
    public bool showLines;
    [HideInInspector]
    public bool idNeighbors;

    [HideInInspector]
    public string poiName;

    [HideInInspector]
    public Color[] lineColors;

    /// <summary>
    /// Search state: bestParent is the predecessor on the cheapest known route, walkedDistance is
    /// the scaled cost from the start, and weightedValue is that cost plus heuristicDistance, which
    /// orders the open list.
    /// </summary>
    [HideInInspector]
    public NeighborBehaviour bestParent;
    [HideInInspector]
    public int heuristicDistance;
    [HideInInspector]
    public int walkedDistance;
    [HideInInspector]
    public int weightedValue;
    [HideInInspector]
    public List<NeighborBehaviour> neighbors;
    [HideInInspector]
    public List<NeighborBehaviour> blocked;
    [HideInInspector]
    public List<NeighborBehaviour> blackList;
    [HideInInspector]
    public Dictionary<NeighborBehaviour, string> blockReasons;

    /// <summary>
    /// scanRange is the OverlapSphere radius used to find candidates; colliderRadius is the sphere
    /// each point gives itself so that other points' scans can detect it.
    /// </summary>
    private const float scanRange = 100;
    private const float colliderRadius = 1;

    public void RenamePOIGO()
    {
        // Drops the first five characters of the tag; a tag shorter than that throws
        // ArgumentOutOfRangeException.
        gameObject.name = "(" + gameObject.tag.Substring(5) + ") " + poiName;
    }

    public void ScanForNeighbors()
    {
        // A point needs a collider for another point's Physics.OverlapSphere to find it.
        SphereCollider curSphere = GetComponent<SphereCollider>() ??
            gameObject.AddComponent<SphereCollider>();
        curSphere.radius = colliderRadius;

        // Black-list entries are blocked in both directions before scanning, so the checks below
        // skip them.
        foreach (NeighborBehaviour curNeighborToBlackList in blackList)
        {
            BlockNeighbor(curNeighborToBlackList, "On " + poiName + "'s black list.");
            curNeighborToBlackList.BlockNeighbor(this, "On " + poiName + "'s black list.");
        }

        Collider[] curColliders = Physics.OverlapSphere(transform.position, scanRange);

        switch (type)
        {
            case PointTypes.POI:

                // A POI links only to Path points; a point of any other type in range is blocked
                // both ways.
                for (int i = 0; i < curColliders.Length; i++)
                {
                    NeighborBehaviour currentScript = curColliders[i].GetComponent<NeighborBehaviour>();

                    if (currentScript == null)
                        continue;
                    if (currentScript.type == PointTypes.Path)
                    {
                        // A pair already blocked from either side is skipped without a new
                        // raycast.
                        if (currentScript.blocked.Contains(this) || blocked.Contains(currentScript) || currentScript == this)
                            continue;
                        string obstacleName;
                        if (IsPathBlocked(transform.position, currentScript.transform.position, out obstacleName))
                        {
                            BlockNeighbor(currentScript, "The way is blocked by obstacle " + obstacleName + ".");
                            currentScript.BlockNeighbor(this, "The way is blocked by obstacle " + obstacleName + ".");
                            continue;
                        }
                        // The other side accepts first, and this side adds the link only if it
                        // did, so a link recorded here is also recorded there.
                        if (currentScript.AddAsNeighbor(this))
                            AddAsNeighbor(currentScript);

                    }
                    else
                    {
                        BlockNeighbor(currentScript, "A POI and can't connect to a PATH.");
                        currentScript.BlockNeighbor(this, "A POI and can't connect to a PATH.");
                    }
                }
                break;

            case PointTypes.Path:

                // Path points ignore POIs, leaving those links to the POI's own scan, and link to
                // Path and Entrance points.
                for (int i = 0; i < curColliders.Length; i++)
                {
                    NeighborBehaviour currentScript = curColliders[i].GetComponent<NeighborBehaviour>();
                    if (currentScript == null)
                        continue;
                    if (currentScript.type == PointTypes.POI || currentScript.blocked.Contains(this) || 
                        blocked.Contains(currentScript) || currentScript == this)
                        continue;

                    string obstacleName;
                    if (IsPathBlocked(transform.position, currentScript.transform.position, out obstacleName))
                    {
                        BlockNeighbor(currentScript, "The way is blocked by obstacle " + obstacleName + ".");
                        currentScript.BlockNeighbor(this, "The way is blocked by obstacle " + obstacleName + ".");
                        continue;
                    }

                    if (currentScript.AddAsNeighbor(this))
                        AddAsNeighbor(currentScript);
                    else
                        BlockNeighbor(currentScript, currentScript.poiName + " had me blocked.");
                }
                break;
        }
    }
    private NeighborBehaviour GetNearest(NeighborBehaviour neighbor1, NeighborBehaviour neighbor2)
    {
        float dist1 = (neighbor1.transform.position - transform.position).magnitude;
        float dist2 = (neighbor2.transform.position - transform.position).magnitude;

        if (dist1 > dist2)
            return neighbor2;

        return neighbor1;
    }

    /// <summary>
    /// Casts from source toward destination for exactly their distance. It returns true if any
    /// Obstacle-tagged hit other than OwnObstacle(source) lies on the segment; obstacleName is the
    /// last such hit in the array, or empty when the way is clear.
    /// </summary>
    private bool IsPathBlocked(Vector3 source, Vector3 destination, out string obstacleName)
    {
        Vector3 direction = destination - source;

        Collider ownObstacle = OwnObstacle(source);

        bool isBlocked;
        string curObstacleName;
        RaycastHit[] hits = Physics.RaycastAll(new Ray(source, direction), direction.magnitude);

        isBlocked = false;
        curObstacleName = "";
        foreach (RaycastHit curHit in hits)
        {
            if (curHit.collider.tag == "Obstacle" && curHit.collider != ownObstacle)
            {
                isBlocked = true;
                curObstacleName = curHit.collider.name;
            }
        }

        obstacleName = curObstacleName;

        return isBlocked;
    }

    /// <summary>
    /// Returns the first Obstacle-tagged collider hit by a 0.1-unit ray along +Z from position, or
    /// null; IsPathBlocked ignores it, so that obstacle does not block every link from the source.
    /// </summary>
    private Collider OwnObstacle(Vector3 position)
    {
        RaycastHit[] hits = Physics.RaycastAll(new Ray(position, Vector3.forward), 0.1f);

        foreach (RaycastHit curHit in hits)
        {
            if (curHit.collider.tag == "Obstacle")
                return curHit.collider;
        }

        return null;
    }

    private void OnEnable()
    {
        NavigationManager.OnDestPOISelected += CalculateHeuristicDistance;
    }

    private void OnDisable()
    {
        NavigationManager.OnDestPOISelected -= CalculateHeuristicDistance;
    }

    /// <summary>
    /// Straight-line distance to the end, scaled by factor and rounded; e.g. 12.4 units at factor 1
    /// gives 12. walkedDistance is reset so each search starts from zero cost.
    /// </summary>
    private void CalculateHeuristicDistance(NeighborBehaviour endPOI)
    {
        heuristicDistance = Mathf.RoundToInt
            ((endPOI.transform.position - transform.position).magnitude * NavigationManager.factor);
        walkedDistance = 0;
    }

    /// <summary>
    /// Moves a point between neighbors and blocked only when it sits in exactly the expected list;
    /// reasons are neither added nor removed.
    /// </summary>
    public void BlockNeighbor(NeighborBehaviour neighbor, bool status)
    {
        if (status)
        {
            if (neighbors.Contains(neighbor) && !blocked.Contains(neighbor))
            {
                neighbors.Remove(neighbor);
                blocked.Add(neighbor);
            }
        }
        else
        {
            if (!neighbors.Contains(neighbor) && blocked.Contains(neighbor))
            {
                neighbors.Add(neighbor);
                blocked.Remove(neighbor);
            }
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Colors advance only when idNeighbors is set and wrap after the thirteenth; otherwise
        // every line is red.
        lineColors = new Color[] {
            Color.red, Color.blue, Color.green, Color.yellow, Color.magenta, Color.cyan,
            Color.grey, Color.black, new Color32(255, 160, 16, 255), new Color32(255, 208, 160, 255),
            new Color32(160, 128, 96, 255), new Color32(96, 255, 128, 255), new Color32(160, 32, 255, 255)
        };
        int colorCount = 0;

        if (showLines)
        {
            foreach (NeighborBehaviour curNeighbor in neighbors)
            {
                Gizmos.color = lineColors[colorCount];
                Gizmos.DrawLine(transform.position, curNeighbor.transform.position);

                if (idNeighbors)
                {
                    colorCount++;
                    colorCount %= lineColors.Length;
                }
            }
        }
        if (showScanRadius)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, scanRange);
        }
    }

    /// <summary>
    /// The first reason recorded is kept, and later calls for the same point don't overwrite it.
    /// </summary>
    public void BlockNeighbor(NeighborBehaviour neighborToBlock, string reason)
    {
        if (!blocked.Contains(neighborToBlock))
        {
            blocked.Add(neighborToBlock);
            if (!blockReasons.ContainsKey(neighborToBlock))
                blockReasons.Add(neighborToBlock, reason);
        }

        if (neighbors.Contains(neighborToBlock))
            neighbors.Remove(neighborToBlock);
    }

    /// <summary>
    /// Returns false for a blocked point; otherwise returns true and adds the point at most once.
    /// </summary>
    public bool AddAsNeighbor(NeighborBehaviour neighborToAdd)
    {
        if (blocked.Contains(neighborToAdd))
            return false;

        if (!neighbors.Contains(neighborToAdd))
            neighbors.Add(neighborToAdd);
        return true;
    }

    /// <summary>
    /// The blockReasons entry stays, so when the next scan blocks the point again, GetReason still
    /// returns the older reason.
    /// </summary>
    public void SendToBlackList (NeighborBehaviour neighborToBlackList)
    {
        if (!blackList.Contains(neighborToBlackList))
            blackList.Add(neighborToBlackList);

        if (neighbors.Contains(neighborToBlackList))
            neighbors.Remove(neighborToBlackList);

        if (blocked.Contains(neighborToBlackList))
            blocked.Remove(neighborToBlackList);
    }

    /// <summary>
    /// Restores the link on this side only; the other point's lists are unchanged.
    /// </summary>
    public void RemoveFromBlackList(NeighborBehaviour neighborToRemove)
    {
        if (!blackList.Contains(neighborToRemove))
            return;

        blackList.Remove(neighborToRemove);
        if (!neighbors.Contains(neighborToRemove))
            neighbors.Add(neighborToRemove);
    }

    /// <summary>
    /// Throws KeyNotFoundException for a point with no recorded reason.
    /// </summary>
    public string GetReason(NeighborBehaviour neighbor)
    {
        return blockReasons[neighbor];
    }
}
