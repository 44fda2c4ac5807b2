using UnityEngine;

/// <summary>
/// Sits on a tooltip copy. count is the number of tooltips on screen, which GUIManager uses to
/// show one at a time. The tooltip is destroyed on the next tap or after lifeSeconds.
/// </summary>
public class ToolTipBoxDeactivator : MonoBehaviour
{
    public static int count = 0;

    public float lifeSeconds = 3f;

    private float shownTime;

    void OnEnable()
    {
        count++;
        shownTime = Time.time;
    }

    void OnDisable()
    {
        count--;
    }

    void Update()
    {
        // A tap in the frame that opened the tooltip does not close it.
        bool tapped = Input.GetMouseButtonUp(0) && Time.time > shownTime;
        if (tapped || Time.time - shownTime >= lifeSeconds)
        {
            Destroy(gameObject);
        }
    }
}
