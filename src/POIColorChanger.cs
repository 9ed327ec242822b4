/*
 * Recolors this point when NavigationManager announces a start or end by comparing the stored
 * positions with this object's position. A point within maxDist of the end gets endMat; otherwise
 * one within maxDist of the start gets startMat, and any other point gets defaultMat.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class POIColorChanger : MonoBehaviour
{
    [Header("Materials")]
    public Material defaultMat;
    public Material startMat;
    public Material endMat;

    // Far away until selected, so no point counts as an unselected start or end.
    private Vector3 curStart = Vector3.positiveInfinity;
    private Vector3 curEnd = Vector3.positiveInfinity;

    private const float maxDist = 1f;

    private void OnEnable()
    {
        NavigationManager.OnEndPOISelected += OnEndPOISelectedHandler;
        NavigationManager.OnStartPOISelected += OnStartPOISelectedHandler;
    }

    private void OnDisable()
    {
        NavigationManager.OnEndPOISelected -= OnEndPOISelectedHandler;
        NavigationManager.OnStartPOISelected -= OnStartPOISelectedHandler;
    }

    private void OnStartPOISelectedHandler(Vector3 startPOI)
    {
        curStart = startPOI;
        RefreshMat();
    }

    private void OnEndPOISelectedHandler(Vector3 endPOI)
    {
        curEnd = endPOI;
        RefreshMat();
    }

    private void RefreshMat()
    {
        // The end is checked first, so a point near both uses endMat; e.g. at 0.4 from the end and
        // 0.2 from the start it still takes endMat.
        if ((curEnd - transform.position).magnitude <= maxDist)
            GetComponent<Renderer>().material = endMat;
        else if ((curStart - transform.position).magnitude <= maxDist)
            GetComponent<Renderer>().material = startMat;
        else
            GetComponent<Renderer>().material = defaultMat;
    }

    private string OwnPOI(Vector3 position)
    {
        RaycastHit[] hits = Physics.RaycastAll(new Ray(position, Vector3.forward), 0.1f);

        foreach (RaycastHit curHit in hits)
        {
            NeighborBehaviour neighbor = curHit.collider.GetComponent<NeighborBehaviour>();
            if (neighbor != null && neighbor.type == NeighborBehaviour.PointTypes.POI)
                return neighbor.name;
        }

        return null;
    }
}
