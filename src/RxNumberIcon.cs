/*
 * Draws a clickable numbered marker above one character's head in the viewer and passes clicks on
 * to the viewer page. Update projects the head position, raised by 0.4, into GUI coordinates. It
 * then shows either the normal or the highlighted sprite. OnGUI turns whichever sprite is visible
 * into a button. Icons are numbered BipId + 1, and the same one-based number is compared with
 * mShowBipWalkLine and passed to SelectLine.
 */
using UnityEngine;

public class RxNumberIcon : MonoBehaviour 
{
	public int BipId;
	
	GUIStyle mStyle;

    /// <summary>
    /// Slot 0 holds the normal sprite and slot 1 the highlighted one, as named by the two
    /// properties below.
    /// </summary>
    RxGUITexture[] mSprite = new RxGUITexture[2];
    int mIconSize = 40;
	
	RxGUITexture SpriteNormal
    {
		get { return mSprite[0]; }
		set { mSprite[0] = value; }
	}
	
	RxGUITexture SpriteActive
    {
		get { return mSprite[1]; }
		set { mSprite[1] = value; }
	}

	public void Start()
    {
        switch (RxApplication.DeterminePlatformLayOut())
        {
            case TRxAppLayout.IPAD:
            case TRxAppLayout.ANDROID_TABLET:
				// On tablets the icon scales with the GUI screen width, e.g. 1024 wide gives
				// (int)56.32 = 56 pixels; other layouts keep 40.
				mIconSize = (int)(FendaRoGUI.screen.width * 0.055f);
				break;
        }

		if(SpriteNormal == null)
		{
			SpriteNormal = RxGUITexture.CreateTextureElement(false, 0f, 0f, mIconSize, mIconSize, RxAssetManager.GetTexture((BipId + 1).ToString(), ".png"));
			if(SpriteNormal != null)
			{
				SpriteNormal.ScreenClipEnabled = false;
			}
		}
		if(SpriteActive == null)
		{
			SpriteActive = RxGUITexture.CreateTextureElement(false, 0f, 0f, mIconSize, mIconSize, RxAssetManager.GetTexture((BipId + 1).ToString() + "-H", ".png"));
			if(SpriteActive != null)
			{
				SpriteActive.ScreenClipEnabled = false;
			}
		}
	}
	
	public void Update()
    {
        // Start runs again each frame so a sprite that could not be created before is retried;
        // sprites that already exist are kept.
        Start();

        if(RxHandlerViewerPage.mThis == null || RxHandlerViewerPage.mThis.mPlayerObject == null)
        {
            return;
        }

        if (!RxHandlerViewerPage.mThis.ViewerActive())
        {
            SpriteActive.Hide();
            SpriteNormal.Hide();
            return;
        }

        // Icons show only while walk lines are switched on (a non-zero value) and the character
        // has a bip object at this index.
        if (RxHandlerViewerPage.mThis.mShowBipWalkLine != 0 && RxHandlerViewerPage.mThis.mPlayerObject.BipObjectCount > BipId)
        {
			Transform lBipTransform = RxHandlerViewerPage.mThis.mPlayerObject.GetBipObjectTransformHead(BipId);
			
			if(lBipTransform == null)
			{
                Debug.Log(name + "failed to locate transform for Bip" + BipId + ",RxHandlerViewerPage.mThis.mShowBipWalkLine:" + RxHandlerViewerPage.mThis.mShowBipWalkLine);
			}
			else
			{
				float lOffset = 0.4f;
				Vector3 lBipPos = lBipTransform.position;
				Vector3 lPos = new Vector3(lBipPos.x, lBipTransform.position.y + lOffset, lBipTransform.position.z);
				Camera lCamera = RxApplication.RxCamera.mCamera;
				Vector3 lScreenPoint = lCamera.WorldToScreenPoint(lPos);
				// WorldToScreenPoint counts y from the bottom of the screen while the GUI
				// rectangles count from the top, so y is flipped.
				lScreenPoint.y = Screen.height - lScreenPoint.y;
				SpriteNormal.Position = lScreenPoint;
	            SpriteActive.Position = lScreenPoint;

				// The icon is highlighted when mShowBipWalkLine equals its one-based number, or
				// for any negative value; e.g. BipId 2 is highlighted when the value is 3.
				if(RxHandlerViewerPage.mThis.mShowBipWalkLine - 1 == BipId || RxHandlerViewerPage.mThis.mShowBipWalkLine < 0)
				{			
					// The texture is reloaded only when the sprite is about to become visible, not
					// on every frame.
					if (!SpriteActive.isVisible)
					{
						SpriteActive.Texture = RxAssetManager.GetTexture((BipId + 1).ToString() + "-H", ".png");
					}
	                SpriteActive.Show();
	                SpriteNormal.Hide();
				}
	            else
	            {
	                if (!SpriteNormal.isVisible)
	                {
	                    SpriteNormal.Texture = RxAssetManager.GetTexture((BipId + 1).ToString(), ".png");
	                }
	                SpriteActive.Hide();
	                SpriteNormal.Show();
	            }
			}
        }
		else
        {
            SpriteActive.Hide();
			SpriteNormal.Hide();
		}
		
	}
	
	public void OnGUI()
	{
		if(RxHandlerViewerPage.mThis == null || RxHandlerViewerPage.mThis.mPlayerObject == null || SpriteNormal == null)
        {
			return;
		}

        if(mStyle == null)
        {
            mStyle = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxTextureButton);
        }

        // Update shows at most one of the two sprites. The visible one becomes a textless button
        // that selects this icon's line.
        if(SpriteNormal.isVisible)
        {
            mStyle.normal.background = SpriteNormal.Texture as Texture2D;
			if(GUI.Button(SpriteNormal.GUIRect, string.Empty, mStyle))
			{
                RxHandlerViewerPage.mThis.SelectLine(BipId + 1);
			}
		}
		else if(SpriteActive.isVisible)
		{
            mStyle.normal.background = SpriteActive.Texture as Texture2D;
            if(GUI.Button(SpriteActive.GUIRect, string.Empty, mStyle))
			{
                RxHandlerViewerPage.mThis.SelectLine(BipId + 1);
			}
		}
	}
}
