/*
 * Switches blinkingObject on and off each time more than blinkTime of scaled frame time has built
 * up while blinking is set, and forces it on otherwise; OnEnable runs LateUpdate once so the state
 * applies immediately.
 */
using UnityEngine;

public class UIBlinking : MonoBehaviour 
{
    public float blinkTime = 0.5f;
    public GameObject blinkingObject;
    public bool blinking = false;
    
    private float accMs = 0;
    public bool isEnabled = true;

    public void OnEnable()
    {
        LateUpdate();
    }

	public void LateUpdate ()
	{ 
        if (blinking)
        {
            // deltaTime is already scaled, so pausing stops the blink.
            accMs += Time.deltaTime;
            if (accMs > blinkTime)
            {
                // Resetting to zero discards any overshoot past blinkTime.
                accMs = 0f;
                SetEnabled(!isEnabled);
            }
        }
        else
        {
            SetEnabled(true);
        }
    }

    private void SetEnabled(bool _enabled)
    {
        isEnabled = _enabled;
        blinkingObject.SetActive(_enabled);
    }
}
