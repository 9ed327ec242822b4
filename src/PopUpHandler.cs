/*
 * Fills in and shows one of two prebuilt panels for a success or an error message.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpHandler : UIStateHandler
{
    public GameObject successPanel;
    public GameObject errorPanel;

    /// <summary>
    /// Activates the panel chosen by isSuccess and hides the other, then writes the title and
    /// message into its TitleText and DescriptionText children, each of which needs a Text
    /// component.
    /// </summary>
    public void ShowPopUp(bool isSuccess, string title, string message)
    {
        GameObject chosenPanel;
        if (isSuccess)
        {
            chosenPanel = successPanel;
            successPanel.SetActive(true);
            errorPanel.SetActive(false);
        }
        else
        {
            chosenPanel = errorPanel;
            successPanel.SetActive(false);
            errorPanel.SetActive(true);
        }

        if (chosenPanel != null)
        {
            chosenPanel.transform.Find("TitleText").GetComponent<Text>().text = title;
            chosenPanel.transform.Find("DescriptionText").GetComponent<Text>().text = message;
        }
    }
}
