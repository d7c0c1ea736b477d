/*
 * Shows a scrollable column of news banners from NewsSystem.entries, scaled to fit a 1024x768
 * reference layout. Start computes the scale and the close-button rectangle, then disables the
 * component. While enabled, drag events set a scroll velocity that FixedUpdate decays, smooths and
 * clamps. OnGUI draws the banners at the current scroll offset, and a banner click opens that
 * entry's link. The close button calls NewsSystem.ShowNews(false).
 */
using UnityEngine;

public class News : MonoBehaviour
{
	public GUIStyle styleBtnClose;
	public Vector2 offsetBtnClose;
	public GUIStyle styleBtnLink;
	public Vector2 offsetBtnImage;

	public float sensitivity = 1.8f;
	public float smooth = 0.8f;
	
	private float scaledScreenWidth;
	private float scaledScreenHeight;
	private float fontScaleFactor;
	private Matrix4x4 fontScaleMatrix;
	
	private float delta;
	private float scrolling;
	
	private Rect rectBtnClose;
	
	private int fingerIndex = -1;
	
	private int depth = 1;
	
	public void Start()
	{
		float minSize;
		float maxSize;
		
		if (Screen.width > Screen.height)
		{
			maxSize = Screen.width;
			minSize = Screen.height;
		}
		else
		{
			maxSize = Screen.height;
			minSize = Screen.width;
		}		
		
		// Picks the smaller ratio so the reference layout fits. For example, on 1920x1080 the
		// ratios are 1.406 and 1.875, so the factor is 1.406 and the scaled screen is about
		// 1365x768.
		if (minSize / 768f <= maxSize / 1024f)
			fontScaleFactor = minSize / 768f;
		else
			fontScaleFactor = maxSize / 1024f;
		
		// These sizes are in unscaled GUI units, which fontScaleMatrix maps to pixels. The longer
		// screen side is always treated as the width.
		scaledScreenWidth = maxSize / fontScaleFactor;
		scaledScreenHeight = minSize / fontScaleFactor;

		fontScaleMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(fontScaleFactor, fontScaleFactor, 1));
		
		rectBtnClose = new Rect(scaledScreenWidth - styleBtnClose.fixedWidth - offsetBtnClose.x, offsetBtnClose.y, styleBtnClose.fixedWidth, styleBtnClose.fixedHeight);
		
		// OnEnable runs before Start, so this disable also unsubscribes from the drag events until
		// something enables the component again.
		enabled = false;
	}
	
	private void OnEnable()
	{
		FingerGestures.OnFingerDragBegin += OnDragBegin;
		FingerGestures.OnFingerDragMove += OnDragMove;
		FingerGestures.OnFingerDragEnd += OnDragEnd;
		
		delta = 0;
	}
	
	private void OnDisable()
	{
		FingerGestures.OnFingerDragBegin -= OnDragBegin;
		FingerGestures.OnFingerDragMove -= OnDragMove;
		FingerGestures.OnFingerDragEnd -= OnDragEnd;
		
		delta = 0;
	}
	
	public void OnDragBegin(int _fingerIndex, Vector2 _fingerPos, Vector2 _startPos)
	{
		// Only the first dragging finger is tracked. While it is held, fingerIndex is not
		// negative, and OnGUI ignores banner clicks so that a scroll does not open a link.
		if (fingerIndex < 0)
		{
			fingerIndex = _fingerIndex;
		}
	}

	public void OnDragMove(int _fingerIndex, Vector2 _fingerPos, Vector2 _delta)
	{
		// Any finger's move replaces the velocity instead of adding to it. The vertical delta is
		// flipped in sign and multiplied by sensitivity.
		delta = -_delta.y * sensitivity;
	}

	public void OnDragEnd(int _fingerIndex, Vector2 _fingerPos)
	{
		if (_fingerIndex == fingerIndex)
		{
			fingerIndex = -1;
		}
	}
	
	private void FixedUpdate()
	{
		// Each fixed step keeps 98% of the velocity and snaps it to zero below 0.5 scaled units. A
		// velocity of 10 at factor 1 stops after 149 steps.
		delta *= 0.98f;
	
		if (Mathf.Abs(delta / fontScaleFactor) < 0.5f)
		{
			delta = 0;
		}
		
		float newY = scrolling + delta / fontScaleFactor;
		// This equals scrolling + (1 - smooth) * delta / fontScaleFactor. With smooth 0.8, only a
		// fifth of each step's velocity is applied.
		float scrollPos = scrolling * smooth + newY * (1f - smooth);
		// Each entry takes fixedHeight + offsetBtnImage.y, plus one trailing offset. For example,
		// 5 entries of height 200 with offset 20 on a 768-unit screen give -352. Content that fits
		// the screen gives a positive value, which the next step clamps to 0 so no scrolling
		// happens.
		float minScroll = -((styleBtnLink.fixedHeight + offsetBtnImage.y) * NewsSystem.entries.Count + offsetBtnImage.y - scaledScreenHeight);
		
		if (minScroll > 0)
		{
			minScroll = 0;
		}
		
		scrolling = Mathf.Clamp(scrollPos, minScroll, 0);
	}
	
	private void OnGUI()
	{
		GUI.depth = depth; // 0 is the far back, larger values are more in the front.
		GUI.matrix = fontScaleMatrix;
		
		float xPos = (scaledScreenWidth - styleBtnLink.fixedWidth) * 0.5f;
		
		for (int i = 0; i < NewsSystem.entries.Count; i++)
		{
			// A skipped entry keeps its index-based slot, so a gap stays where its banner would
			// be.
			if (NewsSystem.entries[i].banner == null)
			{
				Debug.LogError("banner texture is null: " + i);
				continue;
			}
			
			// The one shared style gets each entry's banner texture just before that entry's
			// button is drawn.
			styleBtnLink.normal.background = NewsSystem.entries[i].banner;
			
			// Entry i sits at scrolling + i * (fixedHeight + offsetBtnImage.y) + offsetBtnImage.y.
			// GUI.Button is evaluated first, so the button is still drawn while a drag blocks the
			// click.
			if (GUI.Button(new Rect(xPos, scrolling + styleBtnLink.fixedHeight * i + offsetBtnImage.y * (i + 1), styleBtnLink.fixedWidth, styleBtnLink.fixedHeight), string.Empty, styleBtnLink) && fingerIndex < 0)
			{
				string bannerName = NewsSystem.entries[i].bannerName;
				
				FlurryHandler.LogEvent("NewsClicked", "App", bannerName);
				AdjustIoHandler.LogCustomEventWithParam("CrossPromo", "bannerName", bannerName);
				
				Application.OpenURL(NewsSystem.entries[i].link);
			}
		}
		
		if (GUI.Button(rectBtnClose, string.Empty, styleBtnClose))
		{
			NewsSystem.ShowNews(false);
		}
		
		// Resetting the matrix keeps the scale from reaching other OnGUI code that draws later.
		GUI.matrix = Matrix4x4.identity;
	}
	
	public void SetGuiDepth(int _depth)
	{
		depth = _depth;
	}
}
