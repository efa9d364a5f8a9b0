/*
 * Snaps a horizontal ScrollRect so one child of itemsParent sits at the center of this object.
 * Each frame the child nearest this transform becomes centeredObject and receives OnCenter. After
 * a release, once the scroll slows or passes the first or last child, inertia is turned off and a
 * coroutine lerps the content to center that child. DragActive and CenterOn stop both named
 * coroutines first, so only one animation moves the content at a time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class HorizontalScrollSnap : MonoBehaviour
{
    private ScrollRect scroll;
    public Transform itemsParent;
    public GameObject centeredObject;

    private bool isDragging;

    private float minX;
    private float maxX;

    /// <summary>
    /// Each search starts at 9999, so children farther than that in world units are never picked
    /// and centeredObject keeps its last value.
    /// </summary>
    private float shortestDistance = 9999f;

    private void Awake()
    {
        scroll = GetComponent<ScrollRect>();
        itemsParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        DragActive(false);
    }

    private IEnumerator Start()
    {
        // Waits for the end of the first frame so layout has placed the children before their
        // positions are read as scroll limits.
        yield return new WaitForEndOfFrame();

        minX = itemsParent.GetChild(0).GetComponent<RectTransform>().anchoredPosition.x;
        maxX = itemsParent.GetChild(itemsParent.childCount - 1).GetComponent<RectTransform>().anchoredPosition.x;

        CenterOn(itemsParent.transform.GetChild(0).gameObject);
    }

    public void DragActive(bool drag)
    {
        // Coroutines started by name can only be stopped by name, which is why every start and
        // stop here uses the string form.
        StopCoroutine("CenterOnClosest");
        StopCoroutine("CenterOnSelection");

        isDragging = drag;

        if (isDragging)
        {
            scroll.inertia = true;
        }
    }

    private void CheckForClosest()
    {
        shortestDistance = 9999f;

        foreach (Transform t in itemsParent)
        {
            float distance = Vector3.Distance(t.position, transform.position);

            if (distance < shortestDistance)
            {
                shortestDistance = distance;
                centeredObject = t.gameObject;
            }
        }

        centeredObject.SendMessage("OnCenter", SendMessageOptions.DontRequireReceiver);
    }

    private IEnumerator CenterOnClosest()
    {
        float timer = 0;
        while (timer < 1)
        {
            timer += Time.deltaTime;
            float targetX = centeredObject.GetComponent<RectTransform>().anchoredPosition.x;
            // Lerps from the current position toward -targetX with a growing factor. Example:
            // moving from 0 toward -300 with 0.1 s frames gives -30, then -84, and the factor
            // reaching 1 after about a second lands exactly on the target.
            Vector2 targetPos = Vector2.Lerp(itemsParent.GetComponent<RectTransform>().anchoredPosition, new Vector2(-targetX, 0), timer);
            itemsParent.GetComponent<RectTransform>().anchoredPosition = targetPos;
            yield return null;
        }
    }

    private void Update()
    {
        if (itemsParent.childCount > 0)
        {
            CheckForClosest();

            if (!isDragging && scroll.inertia)
            {
                RectTransform panel = itemsParent.GetComponent<RectTransform>();//prevent rect movement after scroll edge
                // Turning inertia off makes this branch fire once per release; the edge tests
                // catch content moved beyond the first or last child.
                if (Mathf.Abs(scroll.velocity.x) < 1000 || panel.anchoredPosition.x > -minX || panel.anchoredPosition.x < -maxX)
                {
                    scroll.inertia = false;
                    StartCoroutine("CenterOnClosest");
                }
            }
        }
    }

    public void CenterOn(GameObject selection)
    {
        StopCoroutine("CenterOnClosest");
        StopCoroutine("CenterOnSelection");
        StartCoroutine("CenterOnSelection", selection);
    }

    private IEnumerator CenterOnSelection(GameObject selection)
    {
        yield return null;

        float timer = 0;
        while (timer < 1)
        {
            if (selection)
            {
                timer += Time.deltaTime;
                float targetX = selection.GetComponent<RectTransform>().anchoredPosition.x;
                Vector2 targetPos = Vector2.Lerp(itemsParent.GetComponent<RectTransform>().anchoredPosition, new Vector2(-targetX, 0), timer);
                itemsParent.GetComponent<RectTransform>().anchoredPosition = targetPos;
            }
            yield return null;
        }
    }
}
