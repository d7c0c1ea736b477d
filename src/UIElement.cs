/*
 * Lays out GUI elements as a tree. Each UIElement caches the update interfaces found on its own
 * GameObject, and only an element without a UIElement parent starts a pass from Update. A pass
 * runs the early, normal and late callbacks on that element and then recurses into the children
 * that recorded it as parent. UIUpdate applies screen alignment, sums positions and offsets up the
 * parent chain, scales the result through UIScaleManager and writes it to the GUITexture's
 * pixelInset. LateUIUpdate copies zIndex into the transform's local z.
 */
using UnityEngine;
using System.Collections.Generic;

// initiales and calls the iupdatable interface
public class UIElement : MonoBehaviour, ILateUIUpdate, IUIUpdate
{
    public Vector2 position;
    public Vector2 offset;
    public int zIndex;
    public UIAlignX alignX;
    public UIAlignY alignY;
    public bool floorPixelInset = false;

    private UIElement parent;
    private Rect rect;
    private GUITexture guiTex;

    private IEarlyUIUpdate[] earlyUpdated;
    private IUIUpdate[] uiUpdated;
    private ILateUIUpdate[] lateUpdated;

    //if spawned after "first update"
    public void Start()
    {
        // Collects every component on this GameObject that implements the three update interfaces,
        // this element included for UIUpdate and LateUIUpdate, then runs Update once so the
        // element is laid out at once.
        guiTex = guiTexture;
        Component[] all = GetComponents<Component>();
        List<IEarlyUIUpdate> early = new List<IEarlyUIUpdate>();
        List<IUIUpdate> normal = new List<IUIUpdate>();
        List<ILateUIUpdate> late = new List<ILateUIUpdate>();
        foreach (Component comp in all)
        {
            if (comp is IEarlyUIUpdate)
            {
                early.Add(comp as IEarlyUIUpdate);
            }
            if (comp is IUIUpdate)
            {
                normal.Add(comp as IUIUpdate);
            }
            if (comp is ILateUIUpdate)
            {
                late.Add(comp as ILateUIUpdate);
            }
        }

        earlyUpdated = early.ToArray();
        uiUpdated = normal.ToArray();
        lateUpdated = late.ToArray();

        Update();
    }

    public void Update()
    {
        // The parent link is looked up every frame so reparenting takes effect; until Start has
        // filled the arrays, the null checks in InitUiUpdate skip the callbacks.
        if (transform.parent == null)
        {
            parent = null;
        }
        else
        {
            parent = transform.parent.GetComponent<UIElement>();
        }
        if (parent == null)
        {
            InitUiUpdate();
        }
    }

    public void ForceUiUpdate()
    {
        InitUiUpdate();
    }

    private void InitUiUpdate()
    {
        //call all early interfaces even if this is not an early ui update pass
        for (int i = 0; earlyUpdated != null && i < earlyUpdated.Length; i++)
        {
            earlyUpdated[i].EarlyUIUpdate();
        }
        //call all interfaces...
        for (int i = 0; uiUpdated != null && i < uiUpdated.Length; i++)
        {
            uiUpdated[i].UIUpdate();
        }
        for (int i = 0; lateUpdated != null && i < lateUpdated.Length; i++)
        {
            lateUpdated[i].LateUIUpdate();
        }
        //... and then call all children
        UIElement[] cs = GetComponentsInChildren<UIElement>();
        for (int i = 0; i < cs.Length; i++)
        {
            // All active UIElements below are found, but only those whose own Update recorded this
            // element as parent are recursed into, so each child is reached through its direct
            // parent.
            if (cs[i].parent == this)
            {
                cs[i].InitUiUpdate();
            }
        }
    }

    //get accumulated position and push it to gui texture
    public void UIUpdate()
    {
        UpdateAlignment();
        if (guiTex != null)
        {
            Vector2 pos = GetAccumulatedPosition();
            Vector2 size = new Vector2(0f, 0f);
            if (guiTex.texture != null)
            {
                size.x = guiTex.texture.width;
                size.y = guiTex.texture.height;
            }
            rect = new Rect(pos.x, pos.y, size.x, size.y);
            rect = UIScaleManager.ApplyScaleInfo(rect);
            guiTex.pixelInset = rect;
        }
    }

    public void UpdateAlignment()
    {
        // Alignment replaces position on the aligned axis with a screen edge in target units. With
        // target width 1024, scale 1 and a 1280-pixel screen, Left gives 512 - 640 = -128 and
        // Right gives 512 + 640 = 1152.
        if (alignX == UIAlignX.None && alignY == UIAlignY.None)
            return;

        float scale = UIScaleManager.GetScale();
        Vector2 resolution = UIScaleManager.GetTargetScreenSize();

        float sw = Screen.width / scale;
        float sh = Screen.height / scale;

        //move according to alignments
        switch (alignX)
        {
            case UIAlignX.Left:
                position.x = resolution.x / 2 - sw / 2;
                break;
            case UIAlignX.Right:
                position.x = resolution.x / 2 + sw / 2;
                break;
        }

        switch (alignY)
        {
            case UIAlignY.Top:
                position.y = resolution.y / 2 + sh / 2;
                break;
            case UIAlignY.Bottom:
                position.y = resolution.y / 2 - sh / 2;
                break;
        }
    }

    public void LateUIUpdate()
    {
        Vector3 newPos = transform.localPosition;
        newPos.z = zIndex;
        transform.localPosition = newPos;
        if (floorPixelInset && guiTexture != null)
        {
            guiTex.pixelInset = Utils.FloorRect(guiTex.pixelInset);
        }
    }

    public Vector2 GetAccumulatedPosition()
    {
        Vector2 outPos = Vector2.zero;
        //become independent if totally aligned in either axis
        if (alignX == UIAlignX.None || alignY == UIAlignY.None)
        {
            // GetParentPos(this) already holds this element's own position and offset plus every
            // ancestor's. An aligned axis then replaces its part with just position and offset,
            // ignoring parents, and with both axes aligned the parents are skipped entirely.
            outPos = GetParentPos(this);
        }
        //add alignment
        if (alignX != UIAlignX.None)
        {
            outPos.x = position.x + offset.x;
        }
        if (alignY != UIAlignY.None)
        {
            outPos.y = position.y + offset.y;
        }
        return outPos;
    }

    //seek parental influence
    private Vector2 GetParentPos(UIElement e)
    {
        if (e == null)
            return Vector2.zero;
        
        if (e.parent != null)
        {
            // Adds position and offset at each level up to the root, so a child at (10, 0) under a
            // root at (100, 50) gives (110, 50).
            return e.position + e.offset + GetParentPos(e.parent);
        }
        return e.position + e.offset;
    }
}
