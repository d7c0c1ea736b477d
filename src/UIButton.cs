/*
 * Turns a textured UI element into a tappable button. Awake adds either a UITexture drawn through
 * OnGUI or a GUITexture, and SetState picks the idle, selected, pressed or disabled texture and
 * dims the child text field when disabled. A finger down on the button asks FocusManager for
 * focus, and once OnGetFocus is called the button shows pressed. The matching finger up sends
 * ButtonClick to every EventListener on the GameObject if the finger is still over the button and
 * has not drifted too far. Each accepted finger up returns a pressed button to idle and gives
 * focus back.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UIElement))] 
public class UIButton : MonoBehaviour, IFocusHandler
{
    public Texture2D textureIdle;
    public Texture2D texturePressed;
    public Texture2D textureSelected;
    public Texture2D textureDisabled;
    public bool autoScaleText = true;
    public bool allowMultiTouch;
    public bool useOnGUI;

    private UITexture uiTexture;
    private GUITexture gfx;
    private ButtonState m_state;
    private UITextField uitext;
    private int lastFingerIndex = -1;
    private bool hasFocus;
    private bool selected;
    private Vector2 fingerDownPos;
    private float maxFingerMovement = 12f;

    public void OnEnable()
    {
        FingerGestures.OnFingerDown += OnFingerDown;
        FingerGestures.OnFingerUp += OnFingerUp;
    }

    public void OnDisable()
    {
        FingerGestures.OnFingerDown -= OnFingerDown;
        FingerGestures.OnFingerUp -= OnFingerUp;
        ReleaseFocus();
    }

    public void Awake()
    {
        if (useOnGUI)
        {
            uiTexture = gameObject.AddComponent<UITexture>(); 
        }
        else
        {
            gfx = gameObject.AddComponent<GUITexture>();
        }
        
        uitext = GetComponentInChildren<UITextField>();
        m_state = ButtonState.Idle;

        // Missing selected and disabled textures fall back to idle, so SetState can show those
        // states without extra textures.
        if(textureSelected == null) textureSelected = textureIdle;
        if(textureDisabled == null) textureDisabled = textureIdle;
    }

	public void Start ()
	{
        UpdateTexture();
        UpdateText();
    }

    public ButtonState GetState()
    {
        return m_state;
    }

    private void UpdateTexture()
    {
        // Re-applies the current state so new textures or a changed selected flag show without a
        // state change.
        SetState(GetState());
    }

    public void SetState(ButtonState _newState)
    {
        switch (_newState)
        {
            case ButtonState.Idle:
                // The selected flag only changes the idle look; a selected button that is pressed
                // or disabled uses the pressed or disabled texture.
                ApplyTexture(selected ? textureSelected : textureIdle);
                SetEnabled(true);
                break;
            case ButtonState.Pressed:
                ApplyTexture(texturePressed);
                SetEnabled(true);
                break;
            case ButtonState.Disabled:
                ApplyTexture(textureDisabled);
                SetEnabled(false);
                break;
            default:
                ApplyTexture(textureIdle);
                SetEnabled(true);
                break;
        }

        m_state = _newState;
    }

    private void ApplyTexture(Texture2D tex)
    {
        if (useOnGUI)
        {
            uiTexture.texture = tex;
        }
        else
        {
            if(gfx == null) {
                Debug.LogWarning("ui button guitexture is null");
                return;
            }
            gfx.texture = tex;
        }
    }

    public void SetTextures(Texture2D _idle, Texture2D _pressed, Texture2D _selected, Texture2D _disabled)
    {
        this.textureIdle = _idle;
        this.texturePressed = _pressed;
        this.textureSelected = _selected;
        this.textureDisabled = _disabled;
        UpdateTexture();
        UpdateText();
    }

    private bool IsDistanceInRange(Vector2 _fingerPos)
    {
        Vector2 diff = fingerDownPos - _fingerPos;

        Vector2 targetScreenSize = UIScaleManager.GetTargetScreenSize();

        // maxFingerMovement is in target-resolution pixels and scaled by screen width. With a
        // 1024-wide target on a 2048-pixel screen the limit is 24 pixels, compared squared as 576
        // against the squared drag distance.
        float diffInRealPixels = maxFingerMovement * Screen.width / targetScreenSize.x;

        return diff.sqrMagnitude <= (diffInRealPixels * diffInRealPixels);
    }

    private void OnFingerDown(int _fingerIndex, Vector2 _fingerPos)
    {
        // Unless allowMultiTouch is set, only finger 0 can press the button.
        if (!allowMultiTouch && _fingerIndex != 0)
            return;

        if (m_state == ButtonState.Disabled)
            return;

        if(HitTest(_fingerPos))
        {
            UIElement uiel = gameObject.GetComponent<UIElement>();
            // Focus is only requested here; the pressed state and hasFocus follow when OnGetFocus
            // is called. The finger index and start position are kept for the click check on
            // finger up.
            FocusManager.RequestFocus(this, FocusPriority.UIObject, uiel.zIndex);
            lastFingerIndex = _fingerIndex;
            fingerDownPos = _fingerPos;
        }
    }

    private bool HitTest(Vector2 _pos)
    {
        if (useOnGUI)
        {
            // Finger positions count y from the bottom of the screen while the OnGUI rectangle
            // counts from the top, so y is flipped first; on a 768-high screen a touch at y 700 is
            // tested at y 68.
            _pos.y = Screen.height - _pos.y;
            return uiTexture.GetRect().Contains(_pos);
        }

        return gfx.HitTest(_pos);
    }

    public void OnGetFocus()
    {
        SetState(ButtonState.Pressed);
        hasFocus = true; 
    }

    private void OnFingerUp(int _fingerIndex, Vector2 _fingerPos, float _timeHeldDown)
    {
        if (!allowMultiTouch && _fingerIndex != 0)
            return;

        if(hasFocus)
        {
            // A click needs focus held, the same finger that pressed, the finger still over the
            // button and movement within range.
            if (lastFingerIndex == _fingerIndex)
            {
                // was the upped finger the one which had the button focus?
                if (HitTest(_fingerPos))
                {
                    if (IsDistanceInRange(_fingerPos))
                    {
                        DispatchEvent(CustomEvent.ButtonClick);
                        lastFingerIndex = -1; // reset only the one which counts for finger clicked on this particular button 
                    }
                }
            }
        }

        // Runs even when no click fired, so a release off the button or by another finger still
        // returns a pressed button to idle.
        if(GetState() == ButtonState.Pressed)
        {
            SetState(ButtonState.Idle);
        }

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

    private void DispatchEvent(CustomEvent _eventType)
    {
        // The click sound plays before listeners are looked up, so it sounds even when there is no
        // listener.
        SoundPlayer.Instance.Play(SoundPlayer.ESound.ButtonClick);

        EventListener[] listeners = GetComponents<EventListener>();

        if (listeners == null || listeners.Length == 0)
        {
            print("button has no listeners... click will do nothing");
        }
        else for(int i = 0; i < listeners.Length; i++)
        {
            listeners[i].HandleEvent(_eventType);
        }
    }

    private void UpdateText()
    {
        if (!autoScaleText)
            return;

        if(uitext == null)
            return;

        // Sizes the child text field to the current texture's pixel size, or to zero when there is
        // none; callers run this after texture changes so the text follows them.
        if (useOnGUI)
        {
            if (uiTexture == null || uiTexture.texture == null)
            {
                uitext.SetDimension(0, 0);
            }
            else
            {
                uitext.SetDimension(uiTexture.texture.width, uiTexture.texture.height);
            }
        }
        else
        {
            if (gfx == null || gfx.texture == null)
            {
                uitext.SetDimension(0, 0);
            }
            else
            {
                uitext.SetDimension(gfx.texture.width, gfx.texture.height);
            }
        }
    }

    private void SetEnabled(bool _enabled)
    {
        // Only the text is dimmed, to half alpha; the button texture keeps its look apart from the
        // disabled texture.
        float alpha = _enabled ? 1f : 0.5f;
        if (uitext != null)
        {
            uitext.fontColor.a = alpha;
        }
    }

    public void SetSelected(bool _selected)
    {
        selected = _selected;
        UpdateTexture();
        UpdateText();
    }

    public void SetText(string _text)
    {
        if (uitext != null)
        {
            uitext.SetText(_text);
            UpdateText();
        }
        else
        {
            Debug.LogWarning("cannot set button text, textfield does not exist");
        }
    }

    //set listener number zero to _callback, and target to _target of given _buttonName in _parent object
    public static void SetButtonListener(GameObject _parent, string _buttonName, GameObject _target, string _callback)
    {
        // Searches the parent and its active descendants and stops at the first listener on a
        // GameObject with the given name, so with duplicate names only that first one is rewired.
        EventListener[] listeners = _parent.GetComponentsInChildren<EventListener>();

        for (int j = 0; j < listeners.Length; j++)
        {
            if (listeners[j].gameObject.name == _buttonName)
            {
                listeners[j].callback = _callback;
                listeners[j].target = _target;
                break;
            }
        }
    }
}
