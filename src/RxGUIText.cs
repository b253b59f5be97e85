using UnityEngine;

/// <summary>
/// Screen-pixel wrapper around a GUIText. Values set before Start are cached in fields and applied
/// once the component exists.
/// </summary>
public class RxGUIText : MonoBehaviour
{
	private bool mIsReady;
	private float mX;
	private float mY;
	private float mZ;
	private string mTextStr = string.Empty;
	private Color mColor;
	private GUIText mGUIText;
	private float mMaxWidth = -1;

	public RxGUIText()
	{
		mX = 0.0f;
		mY = 0.0f;
		mZ = 0.0f;
		mTextStr = string.Empty;
		mColor = Color.white;
	}

	/// <summary>
	/// Converts a pixel column to the 0..1 viewport x used by GUIText positions, e.g. 320 on a
	/// 640-wide screen gives 0.5.
	/// </summary>
	public float ScreenToX(float pX)
	{
		return (pX / Screen.width);
	}
	public float XToScreen()
	{
		return (transform.position.x * Screen.width);
	}
	/// <summary>
	/// Pixel rows count down from the top while viewport y counts up, so 120 on a 480-high screen
	/// gives 1 - 0.25 = 0.75.
	/// </summary>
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

	public float Y
	{
		get { return YToScreen(); }
		set
		{
			// Out-of-range values are pushed to the bottom edge rather than clamped to zero, so
			// Hide's off-screen value lands here too.
			if (value < 0.0f
			|| value >= Screen.height)
			{
				value = Screen.height;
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
			// Negative or too-large values all become Screen.width, the right edge.
			if (value < 0.0f
				|| value >= Screen.width)
			{
				value = Screen.width;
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
			mZ = value;
			Vector3 pos = transform.position;
			pos.z = value;
			transform.position = pos;
		}
	}
	public float Alpha
	{
		get
		{
			if (mGUIText != null)
			{
				return mGUIText.material.color.a;
			}
			return 1.0f;
		}
		set
		{
			mColor.a = value;
			if (mGUIText != null)
			{
				Color c = mGUIText.material.color;
				c.a = value;
				mGUIText.material.color = c;
			}
		}
	}
	public Color Color
	{
		get
		{
			if (mGUIText != null)
			{
				return mGUIText.material.color;
			}
			return Color.white;
		}
		set
		{
			mColor = value;
			if (mGUIText != null)
			{
				mGUIText.material.color = value;
			}
		}
	}
	public float WordWrapPixelWidth
	{
		get
		{
			return mMaxWidth;
		}
		set
		{
			// Zero or negative widths switch wrapping off by storing -1.
			mMaxWidth = (value > 0.0f) ? value : -1;
		}
	}
	public string Text
	{
		get
		{
			return mTextStr;
		}
		set
		{
			// Unchanged text returns early, so re-setting the same string never re-runs the
			// measuring wrap.
			if (mTextStr != value)
			{
				mTextStr = value;
				if (mGUIText != null)
				{
					if (mMaxWidth > 0)
					{
						FormatGuiTextArea(mMaxWidth, mTextStr);
					}
					else
					{
						mGUIText.text = mTextStr;
					}
				}
			}
		}
	}
	private void ApplyFont()
	{
		if (!IsReady())
		{
			return;
		}
	}
	public GUIText Add()
	{
		GUIText mGUIText = gameObject.AddComponent<GUIText>();
		return mGUIText;
	}
	public void Start()
	{
		// The label must be ready before the cached position and colour are replayed, because the
		// setters only touch the component when it exists.
		mGUIText = GetComponent("GUIText") as GUIText;
		if (mGUIText == null)
		{
			mGUIText = Add();
		}
		mGUIText.text = mTextStr;
		if (mMaxWidth > 0)
		{
			FormatGuiTextArea(mMaxWidth, mTextStr);
		}
		// Fixed 4-pixel vertical offset applied to every label.
		Vector2 inset = new Vector2(0,4);
		mGUIText.pixelOffset = inset;
		X = mX;
		Y = mY;
		Z = mZ;
		mIsReady = true;
		ApplyFont();
		this.Color = mColor;
	}
	public void Show()
	{
		if (mGUIText != null)
		{
			mGUIText.enabled = true;
		}
	}
	public void Hide()
	{
		if (mGUIText != null)
		{
			mGUIText.enabled = false;
		}
		// Besides disabling, moves the label to the right and bottom edges; Show does not restore
		// the old position.
		X = Screen.width+1;
		Y = Screen.height+1;
	}

	/// <summary>
	/// format GUIText to fit a line into the max width area. It inserts new line characters every time a new line is required
	/// Its made specifically to format text for the GUIText class to facilitate max width area line wrapping capability.
	/// </summary>
	/// <param name="maxAreaWidth">Max area width in pixels</param>
	/// <param name="aStr">the pre-formatted string. It implies that the text has already has new lines injected when required.</param>
	public Rect FormatGuiTextArea(float maxAreaWidth, string aStr)
	{
		// translate to actual carriage returns
		aStr = aStr.Replace("\\n", "\n");
		Rect r = new Rect();
		if (mGUIText != null)
		{
			// create an array of words from the newly edited text string.
			string[] words = aStr.Split(' ');

			// clear the GUIText object
			string strTmp = string.Empty;
			mGUIText.text = string.Empty;

			// loop through the words in the array
			for (int i = 0; i < words.Length; i++)
			{
				// Greedy wrap: each word is appended and the rendered rect measured. If the width
				// now exceeds the limit, the word is re-added after a newline instead. A single
				// word wider than the limit still goes on its own line.
				string prevText = mGUIText.text;
				strTmp = words[i] + " ";
				mGUIText.text = prevText + strTmp;
				GUIText gt = mGUIText;
				r = gt.GetScreenRect();
				if ((int)r.width > (int)maxAreaWidth)
				{
					strTmp = "\n" + words[i] + " ";
					mGUIText.text = prevText + strTmp;
				}
			}
		}
		// Returns the rect measured after the last word, before any newline fix-up; it is empty
		// when there is no component.
		return r;
	}
}
