using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class AnimationInstance
{
    // animation name in the animation component
    public string animName;

    // relative chance of this animation being picked
    public int weight = 0;

    public AudioClip sound = null;
    public float speed = 1;
    public float volume = 1;
}

[System.Serializable]
public class AnimationSet
{
    public AnimationSet(string _identifier, AnimationInstance[] _anims)
    {
        identifier = _identifier;
        anims = _anims;
    }

    public AnimationInstance GetRandomAni()
    {
        // An empty set returns null, and PlayNextAni then fails when it reads animName.
        if (anims.Length == 0)
        {
            Debug.LogError("no animations defined in this set");
            return null;
        }

        // create index lookup list
        List<int> ids = new List<int>();
        for(int i = 0; i<anims.Length; i++)
        {
            AnimationInstance inst = anims[i];

            for (int j = 0; j < inst.weight; j++)
            {
                ids.Add(i);
            }
        }

        // select entry; a set whose weights are all zero picks evenly
        if (ids.Count == 0)
            return anims[Random.Range(0, anims.Length)];
        int idInIds = Random.Range(0, ids.Count);
        int selectedId = ids[idInIds];

        return anims[selectedId];
    }
	
    public string identifier;
    public AnimationInstance[] anims;
}

// Make sure the game object also has a Animation component
[RequireComponent(typeof(Animation))]
public class AnimationQueue : MonoBehaviour
{
    public bool DEBUG;

	// anims is shown in the unity 3d editor and filled with animation sets in the scripting gui
    public List<AnimationSet> anims = new List<AnimationSet>();
    public float crossFadeSpeed = 0.2f;

    public bool idleOnComplete;

    protected void Awake()
    {
        if(audio == null)
        {
            gameObject.AddComponent<AudioSource>();
        }
    }

    // add an animation set (by it's identifier) to the animation queue
    // the queued sets will be played one after another automatically
    public void QueueAnimationSet(string setIdentifier)
    {
        queue.Add(setIdentifier);
        complete = false;

        if(DEBUG)
            print ("(" + gameObject + ") -> animationqueue: added: " + setIdentifier + "  queue: " + Utils.ListToString(queue));
    }

    protected void Update()
    {
        // A new animation starts when skipped, when nothing has played yet, or when the current
        // clip has finished.
        if(skipped || currentAni == null || !animation.IsPlaying(currentAni.animName))
        {
            PlayNextAni ();
        }
    }

    // plays the next animation (that's stored in the queue) and removes it from the queue
    void PlayNextAni()
    {
        if(queue.Count == 0)
        {
            complete = true;

            if (idleOnComplete == false)
                return;

            // With idleOnComplete on, an empty queue replays the first set, so anims[0] serves as
            // the idle set.
            currentSet = anims[0];
        }
        else
        {
            complete = false;

            currentSet = GetSetByIdentifier(queue[0]);
            queue.RemoveAt(0);
        }

        // An unknown identifier also falls back to anims[0] and marks the queue complete.
        if(currentSet == null)
        {
            complete = true;

            currentSet = anims[0];
            Debug.LogWarning("fallback to idle animation set!");
        }

        currentAni = currentSet.GetRandomAni();

        // A skip crossfades into the next clip for a smooth cut. The per-animation speed is
        // applied only on the normal Play path.
        if(skipped)
        {
            animation.CrossFade(currentAni.animName, crossFadeSpeed);
            skipped = false;
        }
        else
        {
            animation.Play(currentAni.animName);
            animation[currentAni.animName].speed = currentAni.speed;
        }

        if(audio != null)
        {
            if(currentAni.sound != null)
            {
                audio.PlayOneShot(currentAni.sound, currentAni.volume);
            }
        }
    }

    // search the anims array for animation with the identifieer <identifier>
    AnimationSet GetSetByIdentifier(string _identifier)
    {
        for(int i = 0; i<anims.Count; i++)
        {
            if(anims[i].identifier == _identifier)
                return anims[i];
        }

        Debug.LogWarning("animation identifier not found: " + _identifier);
        return null;
    }

    public bool IsAnimationComplete()
    {
        return complete;
    }

    // skips the current animation
    public void SkipAnimation()
    {
        complete = true;
        skipped = true;
    }

    public void StopAnimation()
    {
        animation.Stop();
        complete = true;
    }

    public AnimationSet GetCurrentSet()
    {
        return currentSet;
    }

    public AnimationInstance GetCurrentAnim()
    {
        return currentAni;
    }

    public void ClearQueue()
    {
        queue.Clear();
    }

    private List<string> queue = new List<string>();
    private AnimationSet currentSet;
    private AnimationInstance currentAni;

    private bool complete = false;
    private bool skipped = false;
}
