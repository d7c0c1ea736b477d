/*
 * Toggles a door between open and closed on click. The click requests focus, and when focus
 * arrives, the door releases it and flips its state unless an animation is still playing. Each
 * state change plays the matching sound and the "open" or "close" clip registered in Awake.
 */
using UnityEngine;

public class Door : MonoBehaviour, IFocusHandler
{
    public bool openAtStart = false;

    public AnimationClip animOpen = null;
    public AnimationClip animClose = null;

    public Door()
    {
    }

    public void SetOpen(bool _open)
    {
        // A sound plays only on a real change, so the initial SetOpen in Awake makes a sound only
        // when openAtStart is true.
        if (open != _open)
        {
            SoundPlayer.ESound sound = _open ? SoundPlayer.ESound.DoorOpen : SoundPlayer.ESound.DoorLock;
            SoundPlayer.Instance.Play(sound, transform.position);            
        }

        open = _open;
        UpdateMesh();
    }

    public bool GetOpen()
    {
        return open;
    }

	public void Awake()
    {
        if (animation != null)
        {
            if(animOpen != null)
                animation.AddClip(animOpen, "open");

            if(animClose != null)
                animation.AddClip(animClose, "close");
        }

        SetOpen(openAtStart);
	}

	void UpdateMesh ()
    {
        if (animation == null)
            return;

        string nextAni = open ? "open" : "close";

        animation.Play(nextAni);
	}

    public void OnUserClick()
    {
        FocusManager.RequestFocus(this, FocusPriority.InteractiveObject);
    }

    public void OnGetFocus()
    {
        FocusManager.ReleaseFocus(this);

        if (animation != null && animation.isPlaying == true)
            return;

        SetOpen(!open);
    }
	
    public void SkipAni()
    {
        string aniName = open ? "open" : "close";
        // Jumps the clip to its end and samples it, so the final pose shows immediately.
        animation[aniName].time = animation[aniName].length;
        animation.Sample();
    }

    bool open = false;
}
