using UnityEngine;

/// <summary>
/// Screen-pixel wrapper around a GUITexture. X is the left edge and Y is the bottom edge, measured
/// from the top in pixels.
/// </summary>
public class RxGUITexture : MonoBehaviour
{
	public Rect mSize = new Rect(0, 0, 0, 0);
	/// <summary>
	/// The public name.
	/// </summary>
	public string mName;

	private bool mIsReady;
	private float mX;
	private float mY;
	private float mZ;
	/// <summary>
	/// The screen clip enabled. set to false if we want to draw this outside the screen.
	/// </summary>
	public bool ScreenClipEnabled = true;
	/// <summary>
	/// The automatic resize. set to true (default) to resize the texture here automatically when the
	/// size is assigned, otherwise manual control is available
	/// </summary>
	public bool mAutoResize = true;
	private GUITexture mGUITexture = null;
	private Rect mBorder;
	// White, stored at half value as AdjustColor does.
	private Color mColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	private Texture mTexture;
	private HandleClickCallback mHCCB;
	private object mUserData;

	/// MEMBER METHODS //////////////////////
	public RxGUITexture()
	{
		// Runs in the constructor, so every instance, including ones Unity creates, takes a fresh
		// registry name.
		mName = RxGUITextureMgr.GetNewName();
	}
	/// <summary>
	/// adjust Value to be compatible with RGBA2 texture format
	/// </summary>
	public Color AdjustColor(Color pColor)
	{
		// Colours are stored at half value, so the public colour (1,1,1,1) is kept as
		// (0.5,0.5,0.5,0.5). Color and Alpha double it back on read.
		return new Color(pColor.r / 2, pColor.g / 2, pColor.b / 2, pColor.a / 2);
	}
	/// <summary>
	/// adjust Value to be compatible with RGBA2 texture format
	/// </summary>
	public Color UnAdjustColor(Color pColor)
	{
		return new Color(pColor.r * 2, pColor.g * 2, pColor.b * 2, pColor.a * 2);
	}
	public float ScreenToX(float pX)
	{
		return (pX / Screen.width);
	}
	public float XToScreen()
	{
		return (transform.position.x * Screen.width);
	}
	public float ScreenToY(float pY)
	{
		return (1.0f - (pY / Screen.height));
	}
	public float YToScreen()
	{
		return ((1.0f - transform.position.y) * Screen.height);
	}

	public bool IsReady()
	{
		return mIsReady;
	}
	/// <summary>
	/// set all the elements in 3d space in one go
	/// </summary>
	public Vector3 Position
	{
		get { return new Vector3(X, Y, Z); }
		set
		{
			X = value.x;
			Y = value.y;
			Z = value.z;
		}
	}
	/// <summary>
	/// set all the elements in 3d space in one go. This only is a 2d operation
	/// </summary>
	public Vector2 Position2D
	{
		get { return (Vector2)new Vector3(X, Y); }
		set
		{
			X = value.x;
			Y = value.y;
			Z = 0.0f;
		}
	}
	/// <summary>
	/// Used for hit detections
	/// </summary>
	public Rect GUIRect
	{
		get
		{
			float w = Width;
			float h = Height;
			// Centred horizontally on X, but CheckClick uses X as the left edge. The two areas
			// differ by half the width.
			return new Rect(X-(w*0.5f), Y-h, w, h);
		}
	}
	public float Y {
		get { return YToScreen(); }
		set {
			if (ScreenClipEnabled)
			{
				// With clipping on, only positions wholly off the top or left are snapped to 0,
				// and ones past the bottom or right to the edge. Partly visible positions are
				// kept.
				if (value+Height < 0.0f
					|| value >= Screen.height)
				{
					if (value < 0.0f)
					{
						value = 0.0f;
					}
					else
					{
						value = Screen.height;
					}
				}
			}
			mY = value;
			Vector3 pos = transform.position;
			pos.y = ScreenToY(mY);
			transform.position = pos;
		}
	}
	public float X
	{
		get { return XToScreen(); }
		set
		{
			if (ScreenClipEnabled)
			{
				if (value+Width < 0.0f
				|| value >= Screen.width)
				{
					if (value < 0.0f)
					{
						value = 0.0f;
					}
					else
					{
					        value = Screen.width;
					}
				}
			}
			mX = value;
			Vector3 pos = transform.position;
			pos.x = ScreenToX(mX);
			transform.position = pos;
		}
	}
	public float Z
	{
		get { return mZ; }
		set
		{
			if (ScreenClipEnabled)
			{
				mZ = value;
				Vector3 pos = transform.position;
				pos.z = value;
				transform.position = pos;
			}
			else
			{
				// With clipping off, only negative z is stored. It also moves the element far
				// below the screen; z at or above zero is ignored.
				if (value < 0.0f)
				{
					mZ = value;
					Vector3 pos = transform.position;
					pos.z = value;
					pos.y = ScreenToY(100000.0f);
					transform.position = pos;
				}
			}
		}
	}
	public float Alpha
	{
		get
		{
			if (mGUITexture != null)
			{
				return (mGUITexture.color.a*2);
			}
			return 1.0f;
		}
		set
		{
			// Halved to match the stored colour format; the getter doubles it.
			mColor.a = value/2.0f;
			if (mGUITexture != null)
			{
				mGUITexture.color = mColor;
			}
		}
	}
	public Color Color
	{
		get
		{
			if (mGUITexture != null)
			{
				return UnAdjustColor(mGUITexture.color);
			}
			return UnAdjustColor(mColor);
		}
		set
		{
			mColor = AdjustColor(value);
			if (mGUITexture != null)
			{
				mGUITexture.color = mColor;
			}
		}
	}
	public Rect Border
	{
		get
		{
			return mBorder;
		}
		set
		{
			mBorder = value;
		}
	}
	public float Width
	{
		get
		{
			return mSize.width;
		}
		set
		{
			mSize.width = value;
			if (mGUITexture != null)
			{
				mGUITexture.pixelInset = mSize;
			}
		}
	}
	public float Height
	{
		get
		{
			return mSize.height;
		}
		set
		{
			mSize.height = value;
			if (mGUITexture != null)
			{
				mGUITexture.pixelInset = mSize;
			}
		}
	}
	public Rect Size
	{
		get
		{
			return mSize;
		}
		set
		{
			mSize = value;
			if (mGUITexture != null)
			{
				mGUITexture.pixelInset = mSize;
			}
		}
	}
	public Texture Texture
	{
		get
		{
			if (mGUITexture != null)
			{
				return mGUITexture.texture;
			}
			return null;
		}
		set
		{
			if (mGUITexture != null)
			{
				if (value != null)
				{
					if (mGUITexture.texture != value)
					{
						if (mAutoResize)
						{
							// Auto resize replaces the whole inset, dropping any earlier offset,
							// with the texture's pixel size.
							Size = new Rect(0, 0, value.width, value.height);
						}
						mGUITexture.texture = value;
						mTexture = value;
					}
				}
			}
			else
			{
				// Before Start the texture is only cached, and Start applies it. Null is cached as
				// well, but ignored once the component exists.
				mTexture = value;
			}
		}
	}

	public void Awake()
	{
	}
	public void OnDestroy()
	{
	}
	/// STATIC METHODS //////////////////////
	/// <summary>
	/// adds a gui texture that is initially hidden
	/// </summary>
	public static RxGUITexture CreateTextureElement(bool pBorderFlag, float pX, float pY, float pWidth, float pHeight, Texture pTexture)
	{
		// Returns null until the asset manager instance exists.
		if (RxAssetManager.mThis == null)
		{
			return null;
		}
		GameObject gb;
		if (pBorderFlag)
		{
			gb = (GameObject)Object.Instantiate(RxAssetManager.mThis.PrefabGUITexture);
		}
		else
		{
			gb = (GameObject)Object.Instantiate(RxAssetManager.mThis.PrefabGUITextureNoBorder);
		}
		RxGUITexture et = gb.GetComponentInChildren<RxGUITexture>();
		if (et == null)
		{
			et = gb.AddComponent<RxGUITexture>();
		}
		et.X = pX;
		et.Y = pY;
		et.Width = pWidth;
		et.Height = pHeight;
		et.Texture = pTexture;
		et.Hide();
		return et;
	}
	/// <summary>
	/// Adds a new GUITexture component to the gameObject.
	/// </summary>
	/// <returns>
	/// The added GUITexture.
	/// </returns>
	public GUITexture Add()
	{
		GUITexture mGUITexture = gameObject.AddComponent<GUITexture>();
		return mGUITexture;
	}
	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start()
	{
		mGUITexture = GetComponent("GUITexture") as GUITexture;
		if (mGUITexture == null)
		{
			mGUITexture = Add();
		}
		// Zero scale makes the GUITexture draw purely from pixelInset. The cached size is
		// re-applied after the texture, since auto resize would otherwise override it.
		mGUITexture.transform.localScale = Vector3.zero;
		mGUITexture.transform.position = Vector3.zero;
		Rect r = mSize;
		Texture = mTexture;
		if (r.width != 0 && r.height != 0)
		{
			Size = r;
		}
		X = mX;
		Y = mY;
		Z = mZ;
		// mColor already holds the halved value, so it is undone here to avoid halving twice in
		// the Color setter.
		Color = UnAdjustColor(mColor);
		mIsReady = true;
	}
	public delegate void HandleClickCallback(RxGUITexture pTexture, object pUserData);
	public void SetClickCallback(HandleClickCallback pCB)
	{
		mHCCB = pCB;
	}
	public void SetUserData(object pUserData)
	{
		mUserData = pUserData;
	}
	public bool CheckClick(float pX, float pY)
	{
		float x = pX;
		// Input y is measured from the bottom and is flipped to match mY's top-down rows. The hit
		// area spans mY - height up to mY, excluding the upper ends.
		float y = Screen.height - pY;
		if (x >= mX
		&&  x < (mX + mSize.width))
		{
			if (y >= ((mY -mSize.height))
			&&  y < mY)
			{
				// send click message to anyone that's listening
				if (mHCCB != null)
				{
					mHCCB(this, mUserData);
					// Reports a hit only when a callback is set, so a click inside the area with
					// no listener returns false.
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Show this instance.
	/// </summary>
	public void Show()
	{
		// Visibility follows this behaviour's enabled flag, so Show and Hide also start and stop
		// its Unity updates.
		if (!isVisible)
		{
			if (mGUITexture != null)
			{
				mGUITexture.enabled = true;
			}
			enabled = true;
		}
	}
	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		if (isVisible)
		{
			// Moves the element to the far edges before disabling; Show leaves it there until
			// repositioned.
			X = Screen.width+1;
			Y = Screen.height+1;
			if (mGUITexture != null)
			{
				mGUITexture.enabled = false;
			}
			enabled = false;
		}
	}
	/// <summary>
	/// Gets a value indicating whether this instance is visible.
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is visible; otherwise, <c>false</c>.
	/// </value>
	public bool isVisible
	{
		get
		{
			return enabled;
		}
	}
	/// <summary>
	/// Sets the rect. This is a convenience call for hit detection
	/// </summary>
	/// <param name='aRect'>
	/// A rect.
	/// </param>
	public void SetRect(Rect aRect)
	{
		X = mX = aRect.xMin;
		Y = mY = aRect.yMin;
		Width = aRect.width;
		Height = aRect.height;
	}
}
