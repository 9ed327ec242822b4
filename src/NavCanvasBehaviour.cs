/*
 * Fills its dropdowns from NavigationManager's static list events and turns the user's choices
 * into static events of its own. A start pick raises OnFromPOISelected, a destination pick raises
 * OnToPOISelected, and the navigate button raises OnPOIsSelected with both names. A category list
 * must arrive before OnCategoryChanged runs, because catPOIList stays null until then.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the points in its dropdowns and tells NavigationManager which start and destination the
/// user picked.
/// </summary>
public class NavCanvasBehaviour : MonoBehaviour
{
    public delegate void POIsSelected(string from, string to);
    public static event POIsSelected OnPOIsSelected;

    public delegate void FromPOISelected(string poiName);
    public static event FromPOISelected OnFromPOISelected;

    public delegate void ToPOISelected(string poiName);
    public static event ToPOISelected OnToPOISelected;

    [Header("Dropdowns")]
    public Dropdown startDropdown;
    public Dropdown categoryDropdown;
    public Dropdown destinationDropdown;

    private Dictionary<string, List<string>> catPOIList;

    private void OnEnable()
    {
        NavigationManager.OnPOIListed += OnPOIListedHandler;
        NavigationManager.OnCatPOIListed += OnCatPOIListedHandler;
    }

    private void OnDisable()
    {
        NavigationManager.OnPOIListed -= OnPOIListedHandler;
        NavigationManager.OnCatPOIListed -= OnCatPOIListedHandler;
    }

    private void OnPOIListedHandler(List<string> poiNames)
    {
        startDropdown.ClearOptions();
        startDropdown.AddOptions(poiNames);
    }

    private void OnCatPOIListedHandler(Dictionary<string, List<string>> catPOIList)
    {
        this.catPOIList = catPOIList;
        categoryDropdown.ClearOptions();
        categoryDropdown.AddOptions(new List<string>(catPOIList.Keys));
        // Shows the first category's names at once; an empty category list makes options[0] throw.
        OnCategoryChanged(0);
    }

    /// <summary>
    /// Shows the names of the picked category in the destination dropdown.
    /// </summary>
    public void OnCategoryChanged(int index)
    {
        destinationDropdown.ClearOptions();
        // The option's text is the key, so a category option with no entry in catPOIList throws
        // KeyNotFoundException.
        destinationDropdown.AddOptions(catPOIList[categoryDropdown.options[index].text]);
    }

    public void OnStartChanged(int index)
    {
        OnFromPOISelected.Invoke(startDropdown.options[index].text);
    }

    public void OnDestinationChanged(int index)
    {
        OnToPOISelected.Invoke(destinationDropdown.options[index].text);
    }

    public void OnNavigatePressed()
    {
        // Reads each dropdown's current value, not the indices given to the change handlers, so
        // value must be set before this runs, as Campus.Select does.
        OnPOIsSelected.Invoke(startDropdown.options[startDropdown.value].text,
            destinationDropdown.options[destinationDropdown.value].text);
    }
}
