/*
 * Draws one tile for the page wizard: a locked or unlocked background, a wrapped name label at the
 * bottom edge, and on unlocked tiles an invisible info hot spot in the top-right corner. OnGUI
 * returns true for a click on the tile only when the info spot did not take that click, and the
 * wizard then calls HandleCallback, which forwards the press to mHCB. The background, lock and
 * count textures are static and loaded by the first constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RxMenuPageWizardButton
{
    public delegate void HandleCallBack(RxMenuPageWizardButton pBtn);

    public string name = string.Empty;
    public bool locked = true;

    public HandleCallBack mInfoCB;
    public HandleCallBack mHCB;

    public Rect mRect;
    public GUIStyle style = new GUIStyle();

    /// <summary>
    /// Scales the info hot spot; subclasses set it from their ratio argument.
    /// </summary>
    protected float mMobileRatio = 1.0f;

    /// <summary>
    /// Index 0 is the locked background, index 1 the unlocked one.
    /// </summary>
    static List<Texture2D> mBkgTexture = new List<Texture2D>();
    static Texture2D mLockedTexture = null;
    static Texture2D mCountTexture = null;

    public RxMenuPageWizardButton(Rect pRect, string pName, GUIStyle lStyle)
    {
        // Only the size of pRect is kept; the position is assigned later through SetPosition.
        mRect = new Rect(0, 0, pRect.width, pRect.height);

        // With a null style the default GUIStyle is kept, without the dark text colour and bottom
        // alignment.
        if (lStyle != null)
        {
            style = new GUIStyle(lStyle);

            style.normal.textColor = new Color(0.117f, 0.117f, 0.117f, 1.0f);
            style.alignment = TextAnchor.LowerCenter;
        }

        name = pName;

        // Temp resources
        if (mBkgTexture.Count <= 0)
        {
            mBkgTexture.Add(Resources.Load("sel_btn_locked") as Texture2D);
            mBkgTexture.Add(Resources.Load("sel_btn_unlocked") as Texture2D);
        }

        if (mLockedTexture == null)
        {
            mLockedTexture = Resources.Load("sel_locked") as Texture2D;
        }

        if (mCountTexture == null)
        {
            mCountTexture = Resources.Load("ipage_sm") as Texture2D;
        }
    }

    ///
    /// Attributes
    ///
    public float width
    {
        get { return mRect.width; }
    }

    public float height
    {
        get { return mRect.height; }
    }

    ///
    /// Public
    ///
    public virtual void Update()
    {
    }

    public virtual bool OnGUI(Rect pRect)
    {
        Color lColor = GUI.color;
        bool lButton = false;
        Rect lRect;

        if (locked)
        {
            GUI.DrawTexture(pRect, mBkgTexture[0]);
        }
        else
        {
            GUI.DrawTexture(pRect, mBkgTexture[1]);

            float w = mMobileRatio * 90.0f;
            float lInfoH = mMobileRatio * 90.0f;

            // Info hot spot: a 90x90 square scaled by mMobileRatio, in the tile's top-right
            // corner.
            lRect = new Rect(pRect.xMax - w, pRect.yMin, w, lInfoH);

            // Info CB
            if (GUI.Button(lRect, string.Empty, new GUIStyle()) && mInfoCB != null)
            {
                mInfoCB(this);
                // Marks the click as used so the tile itself does not report it too.
                lButton = true;
            }
        }

        // Lock overlay
        if (locked)
        {
            GUI.color = new Color(lColor.r, lColor.g, lColor.b, lColor.a * 0.5f);
        }

        GUIStyle lNamesStyle = new GUIStyle(style);

        // Measures one line of text with a sample that has an ascender and a descender. The label
        // starts 0.6 lines above the bottom edge, is two lines tall and 80% of the tile wide, and
        // is centred.
        float lHeight = lNamesStyle.CalcHeight(new GUIContent("Hy"), 1024.0f);

        lNamesStyle.alignment = TextAnchor.UpperCenter;
        lNamesStyle.wordWrap = true;

        float width = 0.8f*pRect.width;
        float x = pRect.xMin + (pRect.width - width) * 0.5f;
        float y = pRect.yMax - lHeight * 0.6f;
        float h = lHeight * 2.0f;

        lRect = new Rect(x, y, width, h);
        GUI.Label(lRect, name, lNamesStyle);

        // Restores the colour faded by the lock overlay.
        GUI.color = lColor;

        // lButton suppresses the tile result when the info spot handled this click.
        return (GUI.Button(pRect, string.Empty, new GUIStyle()) && (lButton == false));
    }

    /// <summary>
    /// Centres the lock icon at its own size in pRect; without the texture its size falls back to
    /// pRect's.
    /// </summary>
    public virtual void DrawLocked(Rect pRect)
    {
        if (locked)
        {
            float w = (mLockedTexture != null) ? mLockedTexture.width : pRect.width;
            float h = (mLockedTexture != null) ? mLockedTexture.height : pRect.height;
            float x = pRect.xMin + (pRect.width - w) * 0.5f;
            float y = pRect.yMin + (pRect.height - h) * 0.5f;

            Rect lRect = new Rect(x, y, w, h);

            GUI.DrawTexture(lRect, mLockedTexture);
        }
    }

    public virtual void HandleCallback(RxMenuPageWizardButton pBtn)
    {
        if (this.mHCB != null)
            this.mHCB(pBtn);
    }

    /// <summary>
    /// Keeps the size and replaces only the position.
    /// </summary>
    public void SetPosition(float pX, float pY)
    {
        this.mRect = new Rect(pX, pY, mRect.width, mRect.height);
    }
}
