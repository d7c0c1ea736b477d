/*
 * Runs a stepped vertical slider. Finger 0, or any finger with allowMultiTouch, pressing the
 * handle's GUITexture requests focus. While focus is held, that finger's moves set
 * currentSliderValue to a step from 0 to maxValue and place the handle at that step's height along
 * slideDistance. The handle shows idle, pressed or disabled textures and a click plays on entering
 * the pressed state; finger up returns it to idle and releases focus.
 */
using UnityEngine;

[RequireComponent(typeof(UIElement))] 
public class UIButtonSlider : MonoBehaviour, IFocusHandler
{
    public Texture2D textureIdle;
    public Texture2D texturePressed;
    public Texture2D textureDisabled;

    public UIElement handleUIElement;
    public bool allowMultiTouch;
    
    public float slideDistance = 300f;

    public int maxValue = 4;
    public int startValue = 1;
    public int currentSliderValue;

    private GUITexture gfx;
    private UIElement uiElement;
    private ButtonState m_state;
    private int lastFingerIndex = -1;
    private bool hasFocus;

    public void OnEnable()
    {
        FingerGestures.OnFingerDown += OnFingerDown;
        FingerGestures.OnFingerUp += OnFingerUp;
        FingerGestures.OnFingerMove += OnFingerMove;
    }

    public void OnDisable()
    {
        FingerGestures.OnFingerDown -= OnFingerDown;
        FingerGestures.OnFingerUp -= OnFingerUp;
        FingerGestures.OnFingerMove -= OnFingerMove;
        ReleaseFocus();
    }

    public void Awake()
    {
        // Texture swaps and hit tests both use the handle's GUITexture, so handleUIElement has to
        // be assigned before Awake runs.
        gfx = handleUIElement.gameObject.GetComponent<GUITexture>();
        uiElement = gameObject.GetComponent<UIElement>();
        m_state = ButtonState.Idle;

        if(textureDisabled == null) textureDisabled = textureIdle;
    }

	public void Start ()
	{
        SetState(m_state);
        SetHandleSubdiv(startValue);
    }

    public void SetState(ButtonState _newState)
    {
        switch (_newState)
        {
            case ButtonState.Idle:
                ApplyTexture(textureIdle);
                break;
            case ButtonState.Pressed:
                ApplyTexture(texturePressed);
                // The click plays only on the change into Pressed, not when Pressed is set again.
                if (m_state != ButtonState.Pressed)
                {
                    SoundPlayer.Instance.Play(SoundPlayer.ESound.ButtonClick);
                }
                break;
            case ButtonState.Disabled:
                ApplyTexture(textureDisabled);
                break;
            default:
                ApplyTexture(textureIdle);
                break;
        }

        m_state = _newState;
    }

    private void ApplyTexture(Texture2D tex)
    {
        if(gfx == null) {
            Debug.LogWarning("ui button texture is null");
        }
        gfx.texture = tex;
    }

    private void OnFingerDown(int _fingerIndex, Vector2 _fingerPos)
    {
        if (!allowMultiTouch && _fingerIndex != 0)
            return;

        if (m_state == ButtonState.Disabled)
            return;

        if(gfx.HitTest(_fingerPos))
        {
            UIElement uiel = gameObject.GetComponent<UIElement>();
            FocusManager.RequestFocus(this, FocusPriority.UIObject, uiel.zIndex);
            lastFingerIndex = _fingerIndex;
        }
    }

    public void OnGetFocus()
    {
        SetState(ButtonState.Pressed);
        hasFocus = true; 
    }

    private void OnFingerMove(int _fingerIndex, Vector2 _fingerPos)
    {
        // Only the finger that grabbed the slider moves it, while the slider holds the focus.
        if (!hasFocus || !allowMultiTouch && _fingerIndex != 0 || lastFingerIndex != _fingerIndex)
            return;

        Rect pos = new Rect(_fingerPos.x, _fingerPos.y, 0, 0);
        Rect target = UIScaleManager.ReverseApplyScaleInfo(pos);
        Vector2 accPos = uiElement.GetAccumulatedPosition();

        // The finger is mapped back to target-resolution units and measured upward from the
        // slider's accumulated position. With slideDistance 300 and maxValue 4, a finger 200 units
        // up gives 0.667, 4 times that floors to step 2, and the handle moves to y 150.
        float delta = (target.y - accPos.y) / slideDistance;
        // Clamping keeps the step between 0 and maxValue, and maxValue is reached only at or
        // beyond the full slide distance.
        delta = Mathf.Clamp01(delta);

        int subdiv = Mathf.FloorToInt(maxValue * delta);
        SetHandleSubdiv(subdiv);
    }

    private void SetHandleSubdiv(int _subdiv)
    {
        currentSliderValue = _subdiv;
        // Handle y is step times slideDistance divided by maxValue; startValue from Start passes
        // through here unclamped.
        handleUIElement.position = new Vector2(0, _subdiv * slideDistance / maxValue);
    }

    private void OnFingerUp(int _fingerIndex, Vector2 _fingerPos, float _timeHeldDown)
    {
        if (!allowMultiTouch && _fingerIndex != 0)
            return;

        if (lastFingerIndex == _fingerIndex)
        {
            lastFingerIndex = -1; // reset only the one which counts for finger clicked on this particular button 
        }

        if(m_state == ButtonState.Pressed)
        {
            SetState(ButtonState.Idle);
        }

        // Any accepted finger up ends the press and releases focus, whichever finger grabbed the
        // handle.
        ReleaseFocus();
    }

    private void ReleaseFocus()
    {
        if (hasFocus)
        {
            FocusManager.ReleaseFocus(this);
        }
        hasFocus = false;
    }

    public void OnDestroy()
    {
        ReleaseFocus();
    }

}
