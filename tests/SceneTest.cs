using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The scripts share static events and one scene, so each test starts from an empty scene.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        foreach (Transform root in Object.FindObjectsOfType<Transform>().Where(transform => transform.parent == null))
            Object.Destroy(root.gameObject);
    }

    /// <summary>
    /// The campus with the editor's buttons pressed.
    /// </summary>
    protected static Campus ScannedCampus()
    {
        Campus campus = Campus.Build();
        campus.PressEditorButtons();
        return campus;
    }

    /// <summary>
    /// The scanned campus with the first frame played.
    /// </summary>
    protected static Campus ReadyCampus()
    {
        Campus campus = ScannedCampus();
        Engine.PlayFrame();
        return campus;
    }
}
