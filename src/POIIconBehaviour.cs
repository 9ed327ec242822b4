using UnityEngine;

public class POIIconBehaviour : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Turns one degree per frame, so speed follows the frame rate.
        transform.Rotate(Vector3.up, 1f);
    }
}
