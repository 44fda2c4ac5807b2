using System.Linq;
using UnityEngine;

/// <summary>
/// Base of a carousel card. The cards stand on a circle of radius
/// TableListPositionControl.hypotenuse: angle 180 is the front centre (smallest z), and x grows
/// with the angle. Each card owns a sector of 360 / card count degrees and its order is the sector
/// its angle lies in, so with three cards order 0 is the left card (60), 1 the centre (180) and 2
/// the right (300). Angles are moved in degrees.
/// </summary>
public abstract class ListBoxItem : MonoBehaviour
{
    public float currentAngle;

    private int currentOrder;
    private float snapLeft;
    private int snapFrames;

    public float CurrentAngle
    {
        get { return currentAngle; }
    }

    /// <summary>
    /// The content that belongs to this card's order, or null while the list is empty.
    /// </summary>
    public ItemTableContent contentItem
    {
        get
        {
            if (ListBank.Instance.getListLength() == 0)
            {
                return null;
            }

            return TableListPositionControl.Instance.GetContentByOrder(currentOrder);
        }
    }

    private static float SectorAngle
    {
        get { return 360f / TableListPositionControl.NumOfListBox; }
    }

    public abstract void UpdateContent(ItemTableContent newContent);

    public virtual void Reset()
    {
        UpdateContent(null);
    }

    /// <summary>
    /// False while the card passes behind the circle, within a quarter sector of 0/360 degrees.
    /// </summary>
    public bool CanShow(float angle)
    {
        return Mathf.Abs(angle - 180f) < 180f - SectorAngle / 4f;
    }

    public int GetCurrentOrder()
    {
        return currentOrder;
    }

    public GameObject GetGameobject()
    {
        return gameObject;
    }

    public Transform GetTransform()
    {
        return transform;
    }

    /// <summary>
    /// With resetPosition the card also moves to the middle of its order's sector.
    /// </summary>
    public void SetOrder(int order, bool resetPosition)
    {
        currentOrder = order;
        if (resetPosition)
        {
            StopSnap();
            currentAngle = SectorAngle * order + SectorAngle / 2f;
            PlaceOnCircle();
        }
    }

    public void InitialLink()
    {
        UpdateContent(TableListPositionControl.Instance.GetContentByOrder(currentOrder));
    }

    public void Deactivate()
    {
        StopSnap();
        Reset();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns the card by delta.x degrees. Passing 0 degrees leftwards moves the list pointer to the
    /// next content, passing 360 rightwards to the previous one. True when the card must be rebound:
    /// its order changed, or it came out from (or went) behind the circle.
    /// </summary>
    public bool updatePosition(Vector3 delta)
    {
        bool couldShow = CanShow(currentAngle);
        currentAngle += delta.x;
        while (currentAngle < 0f)
        {
            currentAngle += 360f;
            TableListPositionControl.Instance.LeftShowingItemChanged(true);
        }
        while (currentAngle >= 360f)
        {
            currentAngle -= 360f;
            TableListPositionControl.Instance.LeftShowingItemChanged(false);
        }
        PlaceOnCircle();

        int order = (int)(currentAngle / SectorAngle);
        if (order >= TableListPositionControl.NumOfListBox)
        {
            order = TableListPositionControl.NumOfListBox - 1;
        }
        if (order == currentOrder)
        {
            return couldShow != CanShow(currentAngle);
        }

        currentOrder = order;
        return true;
    }

    /// <summary>
    /// Starts the snap: distance.x degrees spread over slidingFramesForSpan frames, each frame
    /// taking slidingFactorForSnapping of what is left and the last frame the rest. Input is
    /// ignored while any card is snapping.
    /// </summary>
    public void setSlidingDistance(Vector3 distance)
    {
        if (snapFrames == 0)
        {
            TableListPositionControl.snapping++;
        }
        snapLeft = distance.x;
        snapFrames = TableListPositionControl.Instance.slidingFramesForSpan > 0 ? TableListPositionControl.Instance.slidingFramesForSpan : 1;
    }

    private void StopSnap()
    {
        if (snapFrames > 0)
        {
            snapFrames = 0;
            TableListPositionControl.snapping--;
        }
    }

    private void PlaceOnCircle()
    {
        TableListPositionControl control = TableListPositionControl.Instance;
        float radians = currentAngle * Mathf.Deg2Rad;
        transform.localPosition = new Vector3(-control.hypotenuse * Mathf.Sin(radians), transform.localPosition.y, control.hypotenuse * Mathf.Cos(radians));
        float scale = 1f - control.scaleFactor * Mathf.Cos(radians);
        transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// The first card moves every snapping card, so all angles are updated before any card is
    /// rebound to its content.
    /// </summary>
    protected void Update()
    {
        TableListPositionControl control = TableListPositionControl.Instance;
        if (control == null || control.listBoxes.Length == 0 || control.listBoxes[0] != this)
        {
            return;
        }

        bool updated = false;
        foreach (ListBoxItem item in control.listBoxes)
        {
            if (item.snapFrames == 0)
            {
                continue;
            }

            item.snapFrames--;
            float step = item.snapFrames == 0 ? item.snapLeft : item.snapLeft * control.slidingFactorForSnapping;
            item.snapLeft -= step;
            if (item.updatePosition(new Vector3(step, 0f, 0f)))
            {
                updated = true;
            }
            if (item.snapFrames == 0)
            {
                TableListPositionControl.snapping--;
            }
        }

        if (updated)
        {
            foreach (ListBoxItem item in control.listBoxes)
            {
                item.UpdateContent(control.GetContentByOrder(item.GetCurrentOrder()));
            }

            // Nearer cards (smaller z) are drawn last, as TableListPositionControl sorts them.
            ListBoxItem[] byDepth = control.listBoxes.OrderByDescending(x => x.transform.localPosition.z).ToArray();
            for (int i = 0; i < byDepth.Length; i++)
            {
                byDepth[i].transform.SetSiblingIndex(i);
            }
        }
    }
}
