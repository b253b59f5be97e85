/*
 * Drives a cone marker in the scene. Awake scales and places the cone mesh, and the Mode setter
 * switches which base renderer is visible. The top and the base are tinted from a shared
 * five-colour palette, and the cone can draw a line from itself to a point. Mouse exit restores
 * the cone's size and colour. When mSelected is set, the next Update reports the cone to
 * RxAssetManager.mThis and resets its colour.
 */
using UnityEngine;

public class RxConeHandler : MonoBehaviour
{
	static public RxConeHandler mThis = null;

	// cone gameobject
	private const float MAX_BOUNCE_WIDTH = 3.0f;
	private const float BOUNCE_SPEED = 8.0f;

	public GameObject ConeObject = null;
	public GameObject ConeTop = null;
	public GameObject[] ConeBase;
	private GameObject ConeBottom;
	public float ConeScale = 1.5f;
	public float ConeScaleSelect = 3f;
	
	// color
	public static Color[] mBasicColors = { new Color (0.8f, 0.4f, 0.0f, 1), new Color (1.0f, 0.1f, 0.1f, 1), new Color (0.1f, 0.9f, 0.0f, 1), new Color (0.0f, 0.5f, 1.0f, 1), new Color (0.9f, 0.1f, 1.0f, 1) };
	private static float mGreyBrightness = 0.6f;
	private static float mColorBrightness = 0.5f;
	public Color mTestColer;

	// state
	private float ConeSizeScale;
	protected float mStartTime = 0f;
	private bool mSelected = false;
	public int mColorIndex = 0;

	private RxLine mLine = new RxLine ();

	public enum TMode
	{
		NORMAL = 0,
		AREA = 1,
	}

	private TMode mMode = TMode.NORMAL;
	public TMode Mode {
		get
		{
			return mMode;
		}
		set
		{
			// A mode is accepted only if its integer value indexes a non-null ConeBase entry;
			// otherwise the setter returns and the previous mode and base stay.
			if ((int)value >= ConeBase.Length || ConeBase [(int)value] == null)
				return;
			mMode = value;
			foreach (GameObject lPart in ConeBase) {
				lPart.renderer.enabled = false;
			}
			ConeBottom = ConeBase [(int)mMode];
			ConeBottom.renderer.enabled = true;
			// Recolouring is needed because the base colour depends on the mode: grey in NORMAL,
			// tinted in AREA.
			DeColorSelect ();
		}
	}
	public RxConeHandler()
	{
		// The first constructed instance becomes mThis; later instances leave it unchanged.
		if (mThis == null)
		{
			mThis = this;
		}
	}
	
	#region properties
	public Vector3 Position
	{
		get
		{
			return transform != null ? transform.position : Vector3.zero;
		}
	}
	#endregion
	
	// Use this for initialization
	void Awake () {
		// ConeSizeScale is 0.3 divided by ConeScale, so the local Y offset ConeSizeScale *
		// ConeScale is always 0.3. For example, with ConeScale 1.5, ConeSizeScale is 0.2 and the
		// offset is 0.2 * 1.5 = 0.3.
		ConeSizeScale = 0.3f / ConeScale;
		mColorIndex = 0;
		// Setting Mode through the property assigns ConeBottom, which the colouring methods need
		// before they run.
		Mode = TMode.NORMAL;
		// set cone
		ConeObject.transform.localScale = new Vector3 (ConeScale, ConeScale, ConeScale);
		ConeObject.transform.localPosition = new Vector3 (0f, ConeSizeScale * ConeScale, 0f);
	}

	void OnDestroy()
	{
		mLine.Destroy ();
	}

	// Update is called once per frame
	void Update () {
		if (mSelected)
		{
			RxAssetManager.mThis.IsConeSelected(gameObject);
			DeColorSelect ();
			mSelected = false;
		}
	}

	void OnMouseEnter()
	{
		mStartTime = Time.time;
	}
	void OnMouseExit()
	{
		mStartTime=-1f;
		// reset cone
		ConeObject.transform.localScale = new Vector3 (ConeScale,ConeScale, ConeScale);
		ConeObject.transform.localPosition = new Vector3 (0f,ConeSizeScale*ConeScale,0f);
		if (!mSelected)
			DeColorSelect ();
		else
			ColorSelect ();
	}
	void OnMouseOver ()
	{
	}

	private void DeColorSelect()
	{
		ColorBrightness (1.0f);
	}

	private void ColorSelect()
	{
		Colorize (Color.yellow, 0.5f, 1.5f);
	}

	private void ColorBrightness (float aBrightness)
	{
		// mColorIndex must lie between 0 and 4, since mBasicColors has five entries.
		Color lColor = mBasicColors [mColorIndex];
		// In NORMAL mode the base gets a grey built from the colour's channel average times 0.6.
		// In other modes it gets the colour scaled by 0.5.
		Color lBottomColor = Mode != TMode.NORMAL ?  BrightnessColor (lColor, mColorBrightness) : GreyColor (lColor, mGreyBrightness);

		ConeTop.renderer.material.color = BrightnessColor (lColor, aBrightness);
		ConeBottom.renderer.material.color = BrightnessColor (lBottomColor, aBrightness);
	}

	private void Colorize (Color aColor, float aPower, float aBrightness)
	{
		float lPower = Mathf.Clamp01 (aPower);
		float lWeaken = 1.0f - lPower;

		Color lColor = mBasicColors [mColorIndex];

		// This is a linear blend. With aPower 0.5, yellow (1, 0.92, 0.016) over orange (0.8, 0.4,
		// 0) gives a red channel of 0.5 * 1 + 0.5 * 0.8 = 0.9.
		lColor = new Color (lPower * aColor.r + lWeaken * lColor.r, 
		                    lPower * aColor.g + lWeaken * lColor.g,
		                    lPower * aColor.b + lWeaken * lColor.b,
		                    lPower * aColor.a + lWeaken * lColor.a);

		Color lBottomColor = Mode != TMode.NORMAL ?  BrightnessColor (lColor, mColorBrightness) : GreyColor (lColor, mGreyBrightness);

		ConeTop.renderer.material.color = BrightnessColor (lColor, aBrightness);
		ConeBottom.renderer.material.color = BrightnessColor (lBottomColor, aBrightness);
	}

	private Color GreyColor(Color aColor, float aBrightness)
	{
		// Takes the channel average times the brightness, clamped to 0..1. For orange at 0.6 that
		// is (0.8 + 0.4 + 0) / 3 * 0.6 = 0.24.
		float lF = Mathf.Clamp01 (aBrightness * ((aColor.r + aColor.g + aColor.b) / 3.0f));
		return new Color (lF, lF, lF, aColor.a);
	}

	private Color BrightnessColor(Color aColor, float aBrightness)
	{
		// Each channel is scaled and clamped on its own, so a brightness above 1 can saturate
		// channels; alpha is kept.
		float lR = Mathf.Clamp01 (aBrightness * (aColor.r));
		float lG = Mathf.Clamp01 (aBrightness * (aColor.g));
		float lB = Mathf.Clamp01 (aBrightness * (aColor.b));
		return new Color (lR, lG, lB, aColor.a);
	}

	public void Clear()
	{
		mLine.Clear();
	}
	
	public void DrawLineTo(Vector3 aPos)
	{
		mLine.Clear();
		// Both ends are lifted 0.03 above their positions, and the line uses the palette colour at
		// 80% brightness.
		mLine.Draw(new Vector3(transform.position.x, transform.position.y + 0.03f, transform.position.z), new Vector3(aPos.x, aPos.y + 0.03f, aPos.z), BrightnessColor(mBasicColors[mColorIndex], 0.8f));
	}
}
