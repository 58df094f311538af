using System.Collections.Generic;
using UnityEngine;

[DefaultExecutionOrder(15)]
public class DragSlot : MonoBehaviour
{
    public int slot;
    [SerializeField]
    private DraggableShape heldItem;
    public DraggableShape HeldItem { get { return heldItem; } set { heldItem = value; } }

    public bool isOpen { get { return (heldItem == null); } }

    /// <summary>
    /// Registry of every enabled slot; entries are added in OnEnable and removed in OnDisable, so
    /// disabled slots are never searched.
    /// </summary>
    private static List<DragSlot> _allSlots;
    private static List<DragSlot> AllSlots { get { return _allSlots ?? (_allSlots = new List<DragSlot>()); } }

    private static void debugSlots(string prefix)
    {
        string str = prefix + " Slots[" + AllSlots.Count + "] ";
        for (int i = 0; i < AllSlots.Count; i++)
        {
            str += ", slot " + i + " = " + (AllSlots[i] == null ? "null" : "ok");
        }

        Debug.Log(str);
    }

    void OnEnable()
    {
        AllSlots.Add(this);
    }

    void OnDisable()
    {
        AllSlots.Remove(this);
    }

    // xform - transform for collision testing
    // offset - additional offset for dragged item (since fingers obstruct)
    // skip - skip this drag slot (for moving items)
    public static DragSlot FindSlot(Transform xform, Vector3 offset, DragSlot skip)
    {
        // Negative means no slot found yet; any real distance replaces it.
        float minDist = -1.0f;
        DragSlot result = null;
        Rect baseRect = xform.worldRect();
        Rect rect = baseRect;

        // cast a ray from where the dragged shape is to where the offset position is
        // find distance from shape to offset position (ray direction)
        Vector3 startPos = xform.position;
        // With a zero offset the ray has zero length and the plain overlap test below is used
        // instead.
        Vector3 endPos = startPos + offset;
        Vector3 ray = endPos - startPos;
        float raySqrMag = ray.sqrMagnitude;

        foreach (DragSlot other in AllSlots)
        {
            // if this is open and not the one we are leaving
            if (other != null && other != skip)
            {
                Rect otherRect = ((RectTransform)other.transform).worldRect();

                // first, see if the collider intersects the offset ray and
                // save the closest slot
                if (raySqrMag > 0.0f)
                {
                    // ray is the arrow end - arrow start, compute distance to other slot center
                    // sqrMag of toOtherSlot is also possible...
                    Vector3 toOtherSlot = other.transform.position - startPos;

                    // Fraction of the ray where the slot centre projects: 0 is the shape, 1 the
                    // offset end. An offset of (0,100) and a slot 50 up gives 0.5.
                    float projectedDist = Vector3.Dot(ray, toOtherSlot) / raySqrMag;

                    // distance of the projected point is in front of the start
                    if (projectedDist > 0.0f)
                    {
                        // place collider rect at the projected distance/point
                        // test for collision with other slot
                        // if collision and (first one or distance is less than current ray distance) save it
                        Vector3 projectedPos = startPos + projectedDist * ray;
                        // Reuses the same rect each pass; only its centre moves, so its size stays
                        // the dragged shape's size.
                        rect.center = projectedPos;
                        // The nearest hit along the ray wins, not the nearest to the shape's
                        // centre.
                        if (Tools.RectOverlap(rect, otherRect) >= 0.0f &&
                            (minDist < 0.0f || minDist > projectedDist))
                        {
                            minDist = projectedDist;
                            result = other;
                        }
                    }
                }
                // next, check to see if the collider rect overlaps a slot
                else
                {
                    if (Tools.RectOverlap(rect, otherRect) >= 0.0f)
                    {
                        // Without a ray, ties between overlapping slots go to the slot whose
                        // centre is closest to the shape's.
                        float distance = (otherRect.center - baseRect.center).magnitude;
                        if (minDist < 0.0f || minDist > distance)
                        {
                            minDist = distance;
                            result = other;
                        }
                    }
                }
            }
        }

        // Null when nothing overlaps; occupied slots are still returned, since isOpen is not
        // checked.
        return result;
    }
}
