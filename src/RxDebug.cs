/*
 * Static logging helpers that pass text to Unity's Debug.Log, Debug.LogError and Debug.LogWarning.
 */
using UnityEngine;

public class RxDebug
{
    /// <summary>
    /// Chains to the four-argument constructor with origin 0,0 and the static default size, which
    /// is 400 by 200 unless mLogWidth or mLogHeight have been changed.
    /// </summary>
    public RxDebug():this(0f,0f,mLogWidth,mLogHeight)
    {
    }

    public RxDebug(float pX,float pY,float pWidth,float pHeight)
    {
    }

    /// <summary>
    /// These defaults are read when each parameterless instance is constructed, so changing them
    /// affects only instances created afterwards.
    /// </summary>
    public static float mLogWidth = 400;
    public static float mLogHeight = 200;

    private void HandleHideAShowCallBack(RxGUIControl pThis)
    {
    }

	public void InitLogForm(float pX, float pY, float pWidth, float pHeight)
	{
	}

	public void DisplayDebugLog()
	{
	}

	public static void SetDebugStr(string pTextStr)
	{
	}

    /// <summary>
    /// Calls Unity3D's Debug.Log.
    /// </summary>
    /// <param name="pTextStr"></param>
	public static void Log(string pTextStr)
	{
		Debug.Log(pTextStr);
	}

    /// <summary>
    /// Calls Unity3D's Debug.LogError.
    /// </summary>
    /// <param name="pTextStr"></param>
	public static void LogError(string pTextStr)
	{
		Debug.LogError(pTextStr);
	}

    /// <summary>
    /// Calls Unity3D's Debug.LogWarning.
    /// </summary>
    /// <param name="pTextStr"></param>
	public static void LogWarning(string pTextStr)
	{
		Debug.LogWarning(pTextStr);
	}

	public static void Label(string pLabelStr)
	{
	}

	public int OnGUI(float pTime)
	{
		return 0;
	}
}
