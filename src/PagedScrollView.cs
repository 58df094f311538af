/*
 * Drag-to-page scroller that moves a content rect under the pointer and, on release, projects
 * where a flick would coast, picks the nearest page and settles there with a damped spring stepped
 * from Update. Drag handlers set the content position directly and sample its velocity each frame;
 * dropping hands that velocity to the spring. Each frame Update advances any transition, otherwise
 * may auto-advance pages back and forth every autoTime seconds, then recomputes the page width and
 * reports the current page to the delegate and the PageControl.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PagedScrollView : 
			MonoBehaviour,  
			IBeginDragHandler,
			IDragHandler, 
			IEndDragHandler
{
	public RectTransform content;
	public PageControl pageControl;
	public IPagedScrollDelegate pageDelegate;
	
	private Vector2 dragOffset;
	private Vector3 dragVel;
	private Vector3 lastDragPos;
	private Vector2 targetPos;
	public bool dragging;

	public bool transActive;
	private float transTime;
	private float transTimeMax;
	private Vector3 transPosStart;
	private Vector3 transPosTgt;
	public Vector3 transVel;

	public float slideFriction = 500f;

	public float springStiffness = 333f;
	public float springDamping = -25f;
	public float springRestVel = 1f;

	public bool scrollHorizontal = true;
	public bool scrollVertical = false;
	public bool clampHorizontal = false;
	public bool clampVertical = false;

	public float rectWidth;
	public float parentWidth;
	public float worldWidth;
	public Vector3 vectorSz;

	public float pageWidth;

	public int maxPages = 5;
	private int curPage = 0;

	public float timeNow = 0;
	public float autoTime = 0;
	public bool autoDir = true;

	/// <summary>
	/// Finger that began the drag, -1 until a touch starts one; it is not reset when the drag ends.
	/// </summary>
	private int dragFinger = -1;

	//--------------------------------------------------------
	
	Vector2 getLocalInputPos(Vector2 inputPos)
	{
		// Size of parent rect in world space
		Rect parentRect = ((RectTransform)transform.parent).worldRect();
		
		// Screen position is shifted by half the parent's world size and then scaled by the
		// parent-to-screen size ratio on each axis.
		Vector2 scale = new Vector2(parentRect.width / Screen.width, parentRect.height / Screen.height);
		Vector2 worldPos = new Vector2(inputPos.x - parentRect.width*0.5f, inputPos.y - parentRect.height*0.5f);
		worldPos.x = worldPos.x * scale.x;
		worldPos.y = worldPos.y * scale.y;
		
		return worldPos;
	}

	Vector2 getDragInputPos()
	{
		if (Input.touchCount > 0)
		{
			for (int f=0; f<Input.touchCount; f++)
			{
				// The finger that began the drag is preferred; if it has lifted, the newest touch
				// is used so the drag keeps following a finger.
				Touch t = Input.touches[f];
				if (t.fingerId == dragFinger)
				{
					return t.position;
				}
			}
			Touch sample = Input.touches[Input.touchCount-1];
			return sample.position;
		}
		return Input.mousePosition;
	}

	void computeDragVel()
	{
		Vector3 dragDp = content.position - lastDragPos;
		lastDragPos = content.position;
		// Clamping dt to 1/60–0.5 s keeps a very short frame from inflating velocity: a 5-unit
		// move in a 0.005 s frame counts as about 300 units/s, not 1000.
		float dt = Mathf.Clamp(Time.deltaTime, 0.01667f, 0.5f);
		float vx = scrollHorizontal ? (dragDp.x / dt) : 0f;
		float vy = scrollVertical ? (dragDp.y / dt) : 0f;
		dragVel = new Vector3(vx, vy, 0f);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (content == null)
		{
			return;
		}

		DeviceMonitor.highFPS();
		
		dragging = true;
		if (Input.touchCount > 0)
		{
			dragFinger = Input.touches[Input.touchCount-1].fingerId;
		}

		Vector2 inputPos = getDragInputPos();
		Vector2 localInputPos = getLocalInputPos(inputPos);
		// Keeps the gap between content and pointer so the content holds its grab point instead of
		// jumping its origin to the pointer.
		dragOffset = new Vector2(content.position.x - localInputPos.x, content.position.y - localInputPos.y);
		lastDragPos = content.position;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (content == null)
		{
			return;
		}

		DeviceMonitor.highFPS();
		
		Vector2 inputPos = getDragInputPos();
		Vector2 localInputPos = getLocalInputPos(inputPos) + dragOffset;

		moveContent(localInputPos);
		computeDragVel();
		// Each drag frame cancels a running settle so the spring does not fight the finger.
		stopTransition();
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		dragging = false;
		dropContent();
	}

	private void moveContent(Vector2 targetPos)
	{
		Rect contentRect = content.worldRect();
		
		// Clamp position to keep the horizontal range of the content within the container
		float x = clampHorizontal ? Mathf.Clamp(targetPos.x, -contentRect.width, 0f) : targetPos.x;
		float y = clampVertical ? Mathf.Clamp(targetPos.y, -contentRect.height, 0f) : targetPos.y;
		content.position = new Vector3(scrollHorizontal ? x : content.position.x,
										scrollVertical ? y : content.position.y,
										content.position.z);
	}

	private void dropContent()
	{
		Vector3 dropPos = content.position;

		float speed = dragVel.magnitude;
		// Constant-deceleration coast distance v²/(2·friction): 1000 units/s with friction 500
		// takes 2 s and coasts 1000, then is capped at half the screen width. Direction follows
		// only the sign of dragVel.x.
		float timeToStop = speed/slideFriction;
		float dist = Mathf.Min(speed * 0.5f * timeToStop, Screen.width*0.5f);
		if (dragVel.x > 0f)
		{
			dropPos.x += dist;
		}
		else
		{
			dropPos.x -= dist;
		}

		int dropPage = getPageForPosition(dropPos);
		setPage(dropPage, true);
	}

	private int getPageForPosition(Vector3 pos)
	{
		// The point is taken into this view's local space, where page n sits at x = -n·pageWidth;
		// -1.6 page widths rounds to page 2, then is clamped to 0..maxPages-1.
		int page = Mathf.Clamp(Mathf.RoundToInt(-transform.InverseTransformPoint(pos).x / pageWidth), 0, maxPages-1);
		return page;
	}

	private Vector3 getPagePosition(int page)
	{
		Rect rect = transform.worldRect();

		// Keeping maxPage non-negative means maxPages of 0 clamps every request to page 0.
		int maxPage = maxPages;
		if (maxPage > 0)
		{
			maxPage--;
		}
		
		int clampedPage = Mathf.Clamp(page, 0, maxPage);
		if (scrollHorizontal)
		{
			// Horizontal pages are a page width apart; vertical pages use the view's world height.
			return new Vector3(clampedPage * -pageWidth, 0, 0);
		}
		if (scrollVertical)
		{
			return new Vector3(0, clampedPage * -rect.height, 0);
		}
		return new Vector3(clampedPage * -pageWidth, clampedPage * -rect.height, 0);
	}

	private void updateScrollPage()
	{
		int newPage = getPageForPosition(content.position);
		if (curPage != newPage)
		{
			curPage = newPage;
			if (pageDelegate != null)
			{
				pageDelegate.pageUpdated(curPage);
			}
		}

		if (pageControl != null)
		{
			if (pageControl.page != curPage)
			{
				pageControl.setPage(curPage);
			}
		}
	}

	private void beginTransition(Vector3 tgtPos, bool animated = true)
	{
		if (animated)
		{
			transActive = true;
			transTime = 0f;
			transTimeMax = 0.25f;
			transPosStart = content.position;
			// Page positions are in the content's parent space and are converted here because
			// content.position is in world space.
			transPosTgt = content.parent.TransformPoint(tgtPos);
			// The spring starts with the drag velocity so a flick carries its momentum into the
			// settle; it is used once, so later page changes start at rest.
			transVel = dragVel;
			dragVel = Vector3.zero;
		}
		else
		{
			stopTransition();
			content.position = content.parent.TransformPoint(tgtPos);
		}
	}

	private void stopTransition()
	{
		transActive = false;
	}

	private void updateTimedTransition()
	{
		transTime += Time.deltaTime;
		float pct = Anims.getPct(transTime, transTimeMax, Anims.Modes.EaseOut);
		if (pct >= 1f)
		{
			transActive = false;
			content.position = transPosTgt;
		}
		else
		{
			content.position = transPosStart + pct * (transPosTgt - transPosStart);
		}
	}

	private void updateSpringTransition()
	{
		Vector3 force = (transPosTgt - content.position) * springStiffness;
		Vector3 damping = transVel * springDamping;
		Vector3 acceleration = force + damping;
		// Velocity is updated before it moves the content; springDamping is negative, so the
		// damping term opposes the motion.
		transVel += (acceleration * Time.deltaTime);
		content.position += (transVel * Time.deltaTime);

		// The check follows a step, so a settle starting very close to its target with no drag
		// velocity can finish on its first frame.
		if (transVel.magnitude < springRestVel)
		{
			content.position = transPosTgt;
			transActive = false;
		}
	}
	
	private void updateTransition()
	{
		updateSpringTransition();
	}

	private void updatePageSize()
	{
		Rect rect = ((RectTransform)transform).rect;
		pageWidth = rect.width;
	}
	
	//--------------------------------------------------------

	void Start()
	{
		updatePageSize();

		if (pageControl != null)
		{
			pageControl.setPageCount(maxPages);
			pageControl.setPage(0);
		}
	}

	void Update()
	{
		// Auto paging runs only with no transition active and no drag; any other frame resets the
		// timer, so a drag restarts the countdown.
		bool doAuto = false;
		if (transActive)
		{
			updateTransition();
		}
		else if ( !dragging )
		{
			if (autoTime > 0)
			{
				doAuto = true;
			}
		}

		if (doAuto)
		{
			timeNow += Time.deltaTime;
			if (timeNow > autoTime)
			{
				timeNow = 0;
				
				if (autoDir)
				{
					// At an end the direction flips without moving, costing one interval: with 3
					// pages the sequence is 0→1→2, pause, 2→1→0, pause.
					if (curPage >= maxPages-1)
					{
						autoDir = false;
					}
					else
					{
						nextPage();
					}
				}
				else
				{
					if (curPage <= 0)
					{
						autoDir = true;
					}
					else
					{
						prevPage();
					}
				}
			}
		}
		else
		{
			timeNow = 0;
		}
		
		// Page width is refreshed each frame so layout size changes reach both page positions and
		// the current-page calculation.
		updatePageSize();
		// curPage follows the moving content, so nextPage and prevPage step from the page
		// currently nearest, not from a pending target.
		updateScrollPage();
	}

	//--------------------------------------------------------

	public void setPage(int page, bool animated=true)
	{
		// Out-of-range pages are clamped in getPagePosition, so setPage(-1) settles on page 0.
		Vector3 tgtPos = getPagePosition(page);
		beginTransition(tgtPos, animated);
	}

	public void nextPage(bool animated=true)
	{
		if (curPage < maxPages-1)
		{
			setPage(curPage+1, animated);
		}
	}
	
	public void prevPage(bool animated=true)
	{
		if (curPage > 0)
		{
			setPage(curPage-1, animated);
		}
	}
}
