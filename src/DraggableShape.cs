using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

[DefaultExecutionOrder(20)]
public class DraggableShape : GameShape, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler, IPointerDownHandler
{
    private Transform startParent;
    private Vector3 startPos;

    public Image pickupHelper;
    public bool moveable = true;

    public bool dragging = false;
    private Vector2 dragOffset;
    private static float dragVertTime = 0.1f;

    // for dragging with momentum
    private Vector3 dragVel = Vector3.zero;
    private Vector3 lastDragPos = Vector3.zero;
    private Vector2 lastDragInput = Vector2.zero;

    // for dragging with touch
    private int dragFinger = -1; // touch finger that is doing the dragging or -1 (mouse)

    // for resting transition 
    private float pickupTime;

    public bool dropping = false;
    private Vector3 dropPos;
    private Vector3 dropVel = Vector3.zero;

    private Vector3 dropTarget;
    private float dropDelay;
    private float dropTime;

    private float restingScale = 0.5f;

    private static float springStiffness = 12.0f;
    private static float springDamping = -0.8f;
    private static float springRestVel = 3.0f;

    private static float inputAccelX = 1.2f;
    private static float inputAccelY = 1.5f;



    private float dragOffsetYMax = 150.0f;
    private float dragOffsetY;

    public IDragGameDelegate gameDelegate;

    private Vector2 baseSize;
    private Vector2 targetSize;

    public static DraggableShape randomShape(GameObject shapeObject, int difficulty, Vector2 size, Vector2 spacing)
    {
        DraggableShape result = shapeObject.GetComponent<DraggableShape>();

        int shapePreset = randomShapePreset(difficulty);
        result.setShapeMasks(getShapeMasks(shapePreset), size, spacing);
        result.setColor(Colors.random());

        if (result.pickupHelper != null)
        {
            result.pickupHelper.color = Colors.black(1.0f / 255.0f);

            RectTransform r = (RectTransform)result.pickupHelper.transform;
            float dwMin = 0.0f;
            float dwMax = 0.0f;
            if (result.width > 2)
            {
                dwMin = -1.0f;
                dwMax = 1.0f + result.width;
            }
            else
            {
                dwMin = -2.0f + 0.5f * (result.width - 1);
                dwMax = 3.0f + 0.5f * (result.width - 1);
            }
            float dhMin = 0.0f;
            float dhMax = 0.0f;
            if (result.height > 2)
            {
                dhMin = -result.height;
                dhMax = 2.0f;
            }
            else
            {
                dhMin = -2.0f - 0.5f * (result.height - 1);
                dhMax = 3.0f - 0.5f * (result.height - 1);
            }
            r.anchorMin = new Vector2(dwMin, dhMin);
            r.anchorMax = new Vector2(dwMax, dhMax);
        }

        return result;
    }

    private void Awake()
    {
        dragVel = Vector3.zero;
        dropVel = Vector3.zero;
        setBaseSize(Vector3.one);
    }

    public void setBaseSize(Vector3 size)
    {
        baseSize = size;
        targetSize = size;
    }

    public void scaleToSize(Vector2 size, bool saveTarget = true)
    {
        Vector3 size3 = new Vector3(size.x, size.y, 1.0f);
        scaleToSize(size3, saveTarget);
    }

    public void scaleToSize(Vector3 size, bool saveTarget = true)
    {
        if (saveTarget)
        {
            targetSize = size;
        }

        transform.localScale = new Vector3(size.x / baseSize.x, size.y / baseSize.y, 1.0f);
    }

    public void SetRootPosition()
    {
        scaleToSize(targetSize * restingScale, false);
        startParent = transform.parent;
        startPos = transform.position;
    }

    public void UpdateRootPosition()
    {
        startPos = transform.position;
    }

    Vector2 getLocalInputPos(Vector2 inputPos)
    {
        RectTransform r = (RectTransform)transform.parent;
        Rect rectTotal = r.worldRect();
        Vector2 xyScale = new Vector2(rectTotal.width / Screen.width, rectTotal.height / Screen.height);

        // have to scale several axis according to drag areas
        float scaleX = r.anchorMax.x - r.anchorMin.x;
        if (scaleX > 0.0f)
        {
            xyScale.x /= scaleX;
        }
        float scaleY = r.anchorMax.y - r.anchorMin.y;
        if (scaleY > 0.0f)
        {
            xyScale.y /= scaleY;
        }

        // processing controller tweak, might want a better way to specify these instead of inperatively
        // x and y distances are different than rates of movement
        xyScale.x *= inputAccelX;
        xyScale.y *= inputAccelY;

        Vector2 result = new Vector2(inputPos.x - 0.5f * rectTotal.width, inputPos.y - 0.5f * rectTotal.height);
        result.x = result.x * xyScale.x;
        result.y = result.y * xyScale.y;

        return result;
    }

    Vector2 getDragInputPos()
    {
        Vector2 mousePos = Input.mousePosition;

#if UNITY_EDITOR || UNITY_STANDALONE || UNITY_WEBGL
        // assume mouse
#else
        // use touch
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.touches[i];
                if (touch.fingerId == dragFinger)
                {
                    return touch.position;
                }
            }
            Touch lastTouch = Input.touches[Input.touchCount - 1];
            return lastTouch.position;
        }
#endif

        return mousePos;
    }

    void allowRaycasts(bool enabled)
    {
        CanvasGroup c = GetComponent<CanvasGroup>();
        if (c != null)
        {
            c.blocksRaycasts = enabled;
        }
    }

    // IPointerDownHandler implementation

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!dragging)
        {
            DeviceMonitor.highFPS();
            if (gameDelegate != null)
            {
                dragging = gameDelegate.pickupShape(this);
            }
        }
    }

    // IPointerUpHandler implementation

    public void OnPointerUp(PointerEventData eventData)
    {
        if (dragging)
        {
            DeviceMonitor.highFPS();
            if (gameDelegate != null)
            {
                gameDelegate.dropShape(this);
            }
        }
    }

    // IBeginDragHandler implementation

    public void OnBeginDrag(PointerEventData eventData)
    {
        // save the last input drag finger
        if (Input.touchCount > 0)
        {
            dragFinger = Input.touches[Input.touchCount - 1].fingerId;
        }

        if (!dragging)
        {
            dragging = true;

            // force beginDrag, in the original coordinate space so it's always safe
            if (dragging && gameDelegate != null)
            {
                dragging = gameDelegate.pickupShape(this);
            }
        }
    }

    public void pickup(Transform newParent)
    {
        DeviceMonitor.highFPS();

        // halt any drop animations
        if (dropping)
        {
            dropping = false;
        }

        pickupTime = Time.timeSinceLevelLoad;

        Vector2 inputPos = getDragInputPos();
        if (newParent != transform.parent && newParent != null)
        {
            transform.SetParent(newParent, true);
        }
        Vector2 xy = getLocalInputPos(inputPos);

        // xy is in self parent space
        lastDragInput = xy;

        // drag offset is in self parent space
        dragOffset = new Vector2(transform.position.x - xy.x, transform.position.y - xy.y);

        // drag velocity is in self parent space
        lastDragPos = transform.position;

        LayoutElement l = GetComponent<LayoutElement>();
        if (l != null)
        {
            l.ignoreLayout = true;
        }

        allowRaycasts(false);
    }

    // IDragHandler implementation

    public void OnDrag(PointerEventData eventData)
    {
        if (!dragging)
        {
            return;
        }

        if (gameDelegate != null)
        {
            gameDelegate.dragShape(this);
        }
    }

    private void computeDragVel()
    {
        Vector3 delta = transform.position - lastDragPos;
        lastDragPos = transform.position;
        float clampDt = Mathf.Clamp(Time.deltaTime, 0.01667f, 0.5f);
        dragVel = delta / clampDt;
    }

    public void drag()
    {
        DeviceMonitor.highFPS();

        Vector2 inputPos = getDragInputPos();
        Vector2 xy = getLocalInputPos(inputPos);
        lastDragInput = xy;

        // update item position (still in self parent space)
        Vector2 pos = xy + dragOffset + Vector2.up * dragOffsetY;
        Vector3 finalPos = new Vector3(pos.x, pos.y, transform.position.z);
        transform.position = finalPos;

        // update velocity
        computeDragVel();
    }

    private void updateDragOffsets()
    {
        DeviceMonitor.highFPS();

        float pickupDt = Time.timeSinceLevelLoad - pickupTime;

        if (dragVertTime <= 0.0f || pickupDt > dragVertTime)
        {
            dragOffsetY = dragOffsetYMax;
            scaleToSize(targetSize, false);
        }
        else
        {
            float amt = Mathf.Clamp01(pickupDt / dragVertTime);
            dragOffsetY = dragOffsetYMax * amt;

            float lerpSize = Mathf.Lerp(restingScale, 1.0f, amt);
            scaleToSize(targetSize * lerpSize, false);
        }

        // update item position (still in self parent space)
        Vector2 pos = lastDragInput + dragOffset + Vector2.up * dragOffsetY;
        Vector3 finalPos = new Vector3(pos.x, pos.y, transform.position.z);
        transform.position = finalPos;
    }

    // IEndDragHandler implementation

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!dragging)
        {
            return;
        }

        if (gameDelegate != null)
        {
            gameDelegate.dropShape(this);
        }
    }

    // animates back to original slot

    public void drop(bool animated = true, float delay = 0.0f, Transform travelTransform = null)
    {
        DeviceMonitor.highFPS();
        dragging = false;

        if (animated)
        {
            dropping = true;
            dropVel = dragVel;
            dropTarget = startPos;
            dropDelay = delay;
            dropTime = Time.timeSinceLevelLoad;

            if (travelTransform != null && travelTransform != transform.parent)
            {
                transform.SetParent(travelTransform, true);
                transform.SetAsLastSibling();
            }
        }
        else
        {
            dropping = false;
            if (transform.parent != startParent)
            {
                transform.SetParent(startParent, true);
            }
            transform.position = startPos;
        }

        allowRaycasts(true);
    }

    public void place(GameGrid gameGrid, Vector2 gridPos, bool animated = true, float delay = 0.0f, Action onDone = null)
    {
        DeviceMonitor.highFPS();
        dragging = false;
        dropping = false;
        allowRaycasts(true);
        dropTarget = gameGrid.getWorldPos(gridPos);

        if (animated)
        {
            StartCoroutine(Anims.move(transform, transform.position, dropTarget, 0.1f, delay, Anims.Modes.Linear, onDone));
        }
        else
        {
            transform.position = dropTarget;
            if (onDone != null)
            {
                onDone();
            }
        }
    }

    private void updateDropTransition()
    {
        DeviceMonitor.highFPS();
        if (dropDelay > 0.0f)
        {
            dropDelay -= Time.deltaTime;
            dropTime = Time.timeSinceLevelLoad;
            return;
        }

        // drop to resting scale over dragVertTime
        float dropDt = Time.timeSinceLevelLoad - dropTime;
        if (dragVertTime <= 0.0f || dropDt > dragVertTime)
        {
            // reset the drag offset and just use resting scale
            dragOffsetY = 0.0f;
            scaleToSize(targetSize * restingScale, false);
        }
        else
        {
            // interpolate target scale
            float amt = Mathf.Clamp01(dropDt / dragVertTime);
            float lerpSize = Mathf.Lerp(1.0f, restingScale, amt);
            scaleToSize(targetSize * lerpSize, false);
        }

        // springs
        Vector3 springAccel = (dropTarget - transform.position) * springStiffness / Time.deltaTime;
        Vector3 dampingAccel = (dropVel * springDamping) / Time.deltaTime;
        Vector3 totalAccel = springAccel + dampingAccel;

        dropVel += totalAccel * Time.deltaTime;
        transform.position += dropVel * Time.deltaTime;

        if (dropVel.magnitude < springRestVel)
        {
            finishDrop();
        }
    }

    void finishDrop()
    {
        transform.position = dropTarget;
        dropping = false;
        scaleToSize(targetSize * restingScale, false);

        LayoutElement l = GetComponent<LayoutElement>();
        if (l != null)
        {
            l.ignoreLayout = false;
        }

        allowRaycasts(true);
        transform.SetParent(startParent);
        transform.position = startPos;
    }

    void Update()
    {
        if (dropping)
        {
            updateDropTransition();
        }
        else if (dragging)
        {
            updateDragOffsets();
        }
    }
}
