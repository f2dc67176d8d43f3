/*
 * Scrolls the page RectTransform given to SetPage up and down inside its parent, and fades hint
 * arrows. Update runs each frame once a page is set. It gathers one vertical change from
 * controller axis, mouse wheel, touch or drag input, depending on the input method, then clamps
 * the page between the top and its own height. Drag keeps a decaying inertia value between frames.
 * The arrows fade in on ShowArrows and fade out once the reader has scrolled past a tenth of the
 * range.
 */
using System.Collections;
using UnityEngine;

public class PaperScrolling : MonoBehaviour
{
	public float scrollDragDecay = 2f;
	public float scrollWheelSpeed = 20f;
	public float scrollControllerSpeed = 2.2f;
	/// <summary>
	/// Seconds after each enable during which input is ignored.
	/// </summary>
	public float waitTime;
	public bool AllowDragScroll = true;
	public CanvasGroup Arrows;
	public RectTransform[] NoScrollZones;

	/// <summary>
	/// Upper scroll limit, taken from the page's own height each frame.
	/// </summary>
	float yScrollBottom;
	RectTransform docBody;
	Canvas parentCanvas;
	/// <summary>
	/// Time.time before which scrolling is suppressed, set in OnEnable from waitTime.
	/// </summary>
	float waitTimeEnd;
	/// <summary>
	/// Guards against starting a fade-out coroutine on every frame while one is running.
	/// </summary>
	bool isFadingOutArrows;
	Vector2 currentPos;
	/// <summary>
	/// Mouse position in UI space from the previous drag frame. The delta between it and the
	/// current position becomes the scroll change.
	/// </summary>
	Vector2 mousePositionLastFrame;
	/// <summary>
	/// Drag inertia. It is set from the last drag delta and decays toward zero after release. A
	/// wheel turn zeroes it.
	/// </summary>
	float currentScrollAmount;
	bool isButtonDown;

	void OnEnable()
	{
		waitTimeEnd = Time.time + waitTime;
		parentCanvas = GetComponentInParent<Canvas>();
	}

	public void ShowArrows()
	{
		Arrows.alpha = 0;
		Arrows.gameObject.SetActive(true);
		StartCoroutine(FadeImage(false));
	}

	IEnumerator FadeImage(bool fadeAway)
	{
		if (fadeAway)
		{
			// Alpha moves by Time.deltaTime per frame, so each fade lasts about one second.
			for (float i = 1; i >= 0; i -= Time.deltaTime)
			{
				Arrows.alpha = i;
				yield return null;
			}

			Arrows.gameObject.SetActive(false);
		}
		else
		{
			for (float i = 0; i <= 1; i += Time.deltaTime)
			{
				Arrows.alpha = i;
				yield return null;
			}
		}

		// This also runs after a fade-in, which leaves the guard cleared for the next fade-out.
		isFadingOutArrows = false;
	}

	void Update()
	{
		if (docBody == null) return;

		CalculateScrollBottom();

        // The mouse reference is refreshed while blocked, so a drag that starts after the block
        // lifts does not jump by the distance moved meanwhile.
        if (Time.time < waitTimeEnd || IsCursorInNoScrollZone())
        {
	        ResetScroll();
	        return;
        }

        float change = 0f;
        // Outside normal gameplay, change stays 0. The clamp below still runs, so a page that
        // shrinks is pulled back into range.
        if (AC.KickStarter.stateHandler.gameState != AC.GameState.Normal)
        {
	        ResetScroll();
        }
        else if (AC.KickStarter.settingsManager.inputMethod == AC.InputMethod.KeyboardOrController)
        {
	        change = -AC.KickStarter.playerInput.InputGetAxis("Vertical") * scrollControllerSpeed;
        }
        else
        {
	        // Each source can override the one before it. The wheel replaces the incoming value.
	        // In touch mode with a pixel-perfect camera, touch replaces everything, and zero
	        // touches means zero change. Drag then adds inertia, or replaces the value while the
	        // button is held.
	        change = GetScrollWheelChange(change);
	        change = GetTouchChange(change);

	        if (AllowDragScroll)
	        {
		        change = GetDragScrollChange(change);
	        }
        }

        Vector3 docBodyPos = docBody.anchoredPosition;
        // 0 is the top of the page and yScrollBottom its full height. A positive change raises the
        // page, which moves the reading point down.
        float y = Mathf.Clamp(docBodyPos.y + change, 0, yScrollBottom);
        docBody.anchoredPosition = docBodyPos.WithY(y);
	    
        float normalizedPosition = y / yScrollBottom;
        FadeArrowsWhenScrolled(normalizedPosition);
	}

	private bool IsCursorInNoScrollZone()
	{
		foreach (RectTransform t in NoScrollZones)
		{
			// Converts the mouse into UI coordinates and tests it against each zone's rectangle
			// through the canvas camera. Zones whose GameObject is inactive in the hierarchy are
			// ignored.
			Vector2 uiLocation = AC.Menu.ConvertScreenPosToUIPos(AC.KickStarter.playerInput.GetInvertedMouse());
			bool isOverlaying = RectTransformUtility.RectangleContainsScreenPoint(t, uiLocation, parentCanvas.worldCamera);
			if (t.gameObject.activeInHierarchy && isOverlaying)
			{
				return true;
			}
		}

		return false;
	}

	void ResetScroll()
	{
		mousePositionLastFrame = AC.Menu.ConvertScreenPosToUIPos(AC.KickStarter.playerInput.GetInvertedMouse());
	}

	float GetScrollWheelChange(float currentChangeY)
	{
        float delta = Input.mouseScrollDelta.y;

        if (Mathf.Abs(delta) > 0)
        {
	        currentScrollAmount = 0;
	        return -(delta * scrollWheelSpeed);
        }

        return currentChangeY;
	}

	static float GetTouchChange(float currentChangeY)
	{
		if (AC.KickStarter.settingsManager.inputMethod != AC.InputMethod.TouchScreen)
			return currentChangeY;

        UnityEngine.U2D.PixelPerfectCamera pixelCam = AC.KickStarter.mainCamera.GetComponent<UnityEngine.U2D.PixelPerfectCamera>();

        if (pixelCam == null)
			return currentChangeY;

		if (Rewired.ReInput.touch.touchCount > 0)
			currentChangeY = Rewired.ReInput.touch.GetTouch(0).deltaPosition.y / Screen.height * pixelCam.refResolutionY;
		else
			currentChangeY = 0f;
		return currentChangeY;
	}

	float GetDragScrollChange(float currentChangeY)
	{
        // Frame-rate dependent decay. With decay 2 and a 0.016-second frame, the factor is 0.032,
        // so an inertia of 10 becomes 9.68. Values under 0.1 are zeroed so the drift stops.
        currentScrollAmount = Mathf.Lerp(currentScrollAmount, 0f, Time.deltaTime * scrollDragDecay);

        if (Mathf.Abs(currentScrollAmount) < 0.1f)
        {
	        currentScrollAmount = 0f;
        }

        currentChangeY += currentScrollAmount;

        Vector2 mousePosition = AC.Menu.ConvertScreenPosToUIPos(AC.KickStarter.playerInput.GetInvertedMouse());
        bool mouseButtonDown = AC.KickStarter.stateHandler.gameState == AC.GameState.Normal && Input.GetMouseButton(0);

        if (mouseButtonDown)
        {
	        // On the first held frame the reference is reset to the current position, so the press
	        // itself causes no jump.
	        if (!isButtonDown)
	        {
		        isButtonDown = true;
		        mousePositionLastFrame = mousePosition;
	        }

	        // Equals current y minus last y, so moving the mouse up 10 UI units raises the page by
	        // 10. That same delta becomes the inertia carried on after release.
	        currentChangeY = -(mousePositionLastFrame.y - mousePosition.y);
	        currentScrollAmount = currentChangeY;
	        mousePositionLastFrame = mousePosition;
        }
        else
        {
	        isButtonDown = false;
        }

        return currentChangeY;
	}

	void CalculateScrollBottom()
	{
		yScrollBottom = docBody.sizeDelta.y;
	}

	//Used to draw attention to scroll if at all possible. In this scene we can always scroll, so fade out the arrows.
	void FadeArrowsWhenScrolled(float positionNormalized)
	{
		if (Arrows == null) return;

		bool arrowsAreVisibleOnScreen = Arrows.gameObject.activeSelf;
		// Compared with the normalized position, so the arrows go once the reader is past 10% of
		// the scroll range.
		bool scrollPositionSufficient = positionNormalized > 0.1f && !isFadingOutArrows;

        if (scrollPositionSufficient && arrowsAreVisibleOnScreen)
		{
			isFadingOutArrows = true;
			StartCoroutine(FadeImage(true));
		}
	}

	public void SetPage(GameObject page)
	{
		docBody = page.GetComponent<RectTransform>();
		// Each new page starts scrolled to the top.
		docBody.anchoredPosition = Vector2.zero;
	}
}
