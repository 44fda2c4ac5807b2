using UnityEngine;

/// <summary>
/// Base of the popups. Open shows the popup object and lets it grow from openScale to its own
/// scale over openSeconds; Close hides it.
/// </summary>
public class Popup : MonoBehaviour
{
    public float openSeconds = 0.15f;
    public float openScale = 0.9f;

    private Vector3 fullScale;
    private bool hasFullScale = false;
    private float openTime = -1f;

    public void Open()
    {
        if (!hasFullScale)
        {
            fullScale = transform.localScale;
            hasFullScale = true;
        }

        transform.localScale = fullScale * openScale;
        openTime = 0f;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        if (hasFullScale)
        {
            transform.localScale = fullScale;
        }

        openTime = -1f;
        gameObject.SetActive(false);
    }

    public virtual void Update()
    {
        if (openTime < 0f)
        {
            return;
        }

        openTime += Time.deltaTime;
        if (openTime >= openSeconds)
        {
            transform.localScale = fullScale;
            openTime = -1f;
        }
        else
        {
            transform.localScale = Vector3.Lerp(fullScale * openScale, fullScale, openTime / openSeconds);
        }
    }
}
