/*
 * Fades a full-screen IMGUI texture in and out. Start records color.a as the target alpha and
 * disables the component. SetActive(true) re-enables it so it fades in; SetActive(false) fades it
 * out, and Update disables it again at zero alpha.
 */
using UnityEngine;

public class ScreenOverlay : MonoBehaviour
{
    public Texture2D texture;
    public float fadeTime = 0.5f;
    public Color color = new Color(0, 0, 0, 1);
    public int guiDepth;
    public bool destroyOnFadeout = true;

    float alpha;
    float alphaMax;
    float speed;
    bool fadeOut;
    
    public void Awake()
    {
    }

    void Start()
    {
        alpha = 0;
        alphaMax = color.a;
        // Speed is in alpha units per second. A fadeTime of 0.5 gives speed 2, so alpha reaches 1
        // in half a second. Zero or a negative fadeTime falls back to a speed of 1.
        speed = (fadeTime > 0) ? 1 / fadeTime : 1;

        this.enabled = false;
    }

    void Update()
    {
        if(fadeOut && alpha > 0)
        {
            alpha -= Time.deltaTime * speed;

            if(alpha <= 0)
                this.enabled = false;
        }
        else if(!fadeOut && alpha < alphaMax)
        {
            alpha += Time.deltaTime * speed;

            if(alpha > alphaMax)
                alpha = alphaMax;
        }
    }

    void OnGUI()
    {
        if(alpha > 0)
        {
            GUI.depth = guiDepth;
            GUI.color = new Color(1, 1, 1, alpha);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
            GUI.color = Color.white;
        }
    }

    public void SetActive(bool _active)
    {
        fadeOut = !_active;
        if(_active)
            this.enabled = true;
    }

    public void SetGuiDepth(int _depth)
    {
        guiDepth = _depth;
    }

    public float GetAlpha()
    {
        return alpha;
    }
}
