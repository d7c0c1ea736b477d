/*
 * Takes input focus from FocusManager at UIObject priority when finger 0 goes down inside an area,
 * which is the whole screen, the attached GUITexture's hit area, or a width by height rectangle at
 * the element's accumulated position. The element's zIndex goes along with the request. Focus is
 * released on finger up, one frame later while the GameObject is active, and also on disable and
 * destroy.
 */
using System;
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UIElement))] 
public class UIBlockingRect : MonoBehaviour, IFocusHandler
{
    public float width;
    public float height;
    public bool useSizeFromGUITexture;
    public bool checkFullscreen;

    /// <summary>
    /// Set only by OnGetFocus, so ReleaseFocus tells FocusManager only when focus was actually
    /// granted.
    /// </summary>
    private bool hasFocus;
    private UIElement uiel;

    public void Awake()
    {
        uiel = gameObject.GetComponent<UIElement>();
    }

    public void OnEnable()
    {
        FingerGestures.OnFingerDown += OnFingerDown;
        FingerGestures.OnFingerUp += OnFingerUp;
    }

    public void OnDisable()
    {
        FingerGestures.OnFingerDown -= OnFingerDown;
        FingerGestures.OnFingerUp -= OnFingerUp;
        if(hasFocus)
        {
            Debug.LogWarning("releasing blockingrect focus on disable");
            ReleaseFocus();
        }
    }

    private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        // Only the first finger counts; touches by other fingers neither take nor release focus.
        if (fingerIndex != 0)
        {
            Debug.LogWarning("invalid finger index on ui blocking rect - skipping finger down");
            return;
        }

        if (checkFullscreen)
        {
            RequestFocus();
            return;
        }

        // don't update rect every frame, only once to make it valid for possible animations during the touch
        if (useSizeFromGUITexture)
        {
            GUITexture guit = guiTexture;
            if (guit != null)
            {
                if (guit.HitTest(fingerPos))
                    RequestFocus();
            }
        }
        else
        {
            Vector2 pos = uiel.GetAccumulatedPosition();

            // The rectangle is built in target-resolution units and scaled by ApplyScaleInfo, the
            // same step UIElement uses for pixelInset, so it can be compared with the screen-pixel
            // finger position.
            Rect rect = new Rect(pos.x, pos.y, width, height);
            rect = UIScaleManager.ApplyScaleInfo(rect);

            if(rect.Contains(fingerPos))
                RequestFocus();
        }
    }

    private void RequestFocus()
    {
        print ("hit on ui blocking rect (requesting focus)");
        FocusManager.RequestFocus(this, FocusPriority.UIObject, uiel.zIndex);
    }

    public void OnGetFocus()
    {
        hasFocus = true; 
        print ("ui blocking rect HAS focus");
    }

    private void ReleaseFocus()
    {
        if (hasFocus)
        {
            FocusManager.ReleaseFocus(this);
        }
        hasFocus = false;
    }

    private void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        if (fingerIndex != 0)
        {
            Debug.LogWarning("invalid finger index on ui blocking rect - skipping finger up");
            return;
        }

        Debug.Log("ui blocking rect finger up");

        // delayed release, or else scrollable list gets interrupted while touch is still here
        if(gameObject.activeInHierarchy)
            StartCoroutine(ReleaseFocusDelayed());
        else
            ReleaseFocus();
    }

    private IEnumerator ReleaseFocusDelayed()
    {
        Debug.Log("ui blocking rect focus release next frame");
        // Resumes after the current frame has finished, so focus is still held for everything else
        // that handles this finger up in the same frame.
        yield return new WaitForEndOfFrame();
        Debug.Log("ui blocking rect focus release NOW");
        ReleaseFocus();
    }

    private void OnDestroy()
    {
        ReleaseFocus();
    }
}
