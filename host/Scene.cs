// The start program's scene: the objects that the Unity scene held, with the components and
// inspector values that the app's scripts find or wait for. Art is blank: the prefabs, fonts and
// materials are placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scene
{
	/// The style names that the scripts ask the skin for besides the RxMenuGUIStyle names.
	static readonly string[] mStyleNames = { "label", "window", "button", "box", "textfield", "textarea", "toggle",
		"horizontalslider", "horizontalsliderthumb", "horizontalscrollbar", "verticalscrollbar", "RxStoreDialog", "RxStoreDialogBtn" };

	/// Builds the scene in the stand-in; the player's frames then run it.
	public static void Build()
	{
		Font[] lFonts = new Font[8];
		for (int i = 0; i < lFonts.Length; i++)
		{
			lFonts[i] = new Font { name = ((TAppFont)i).ToString(), material = new Material(Shader.Find("GUI/Text Shader")) };
		}

		GUISkin lSkin = new GUISkin { name = "RxSkin" };
		List<string> lNames = new List<string>(mStyleNames);
		for (int i = 0; i < (int)RxMenuGUIStyle.COUNT; i++)
		{
			lNames.Add(((RxMenuGUIStyle)i).ToString());
		}
		foreach (string lName in lNames)
		{
			// A blank background, as the skin's art: the menu bar sizes its back button by it.
			Texture2D lBackground = lName == "RxMenuBarBackBtn" ? new Texture2D(96, 48, TextureFormat.ARGB32, false) : new Texture2D(32, 32, TextureFormat.ARGB32, false);
			lBackground.name = "skin_" + lName;
			GUIStyle lStyle = new GUIStyle { font = lFonts[(int)TAppFont.NORM14], wordWrap = lName.Contains("text") };
			lStyle.normal.background = lBackground;
			// A window's art: a title bar that holds its close icon, and a frame.
			if (lName == "window") { lStyle.border = new RectOffset { left = 8, right = 8, top = 48, bottom = 8 }; }
			lSkin.SetStyle(lName, lStyle);
		}

		new GameObject("RxApplication").AddComponent<RxApplication>().mGUISkin = lSkin;

		GameObject lCamera = new GameObject("Main Camera");
		lCamera.transform.position = new Vector3(0, 2, -8);
		lCamera.AddComponent<Camera>();
		GameObject lTarget = new GameObject("CameraTarget");
		lTarget.transform.position = new Vector3(0, 1, 0);
		lCamera.AddComponent<RxCamera>().mTarget = new List<Transform> { lTarget.transform };

		new GameObject("RxAudio").AddComponent<RxAudio>();

		GameObject lConePrefab = Player.CreatePrefab("Cone");
		lConePrefab.AddComponent<MeshRenderer>();
		lConePrefab.AddComponent<RxConeHandler>();
		GameObject lLinePrefab = Player.CreatePrefab("Line");
		lLinePrefab.AddComponent<LineRenderer>();
		GameObject lTextPrefab = Player.CreatePrefab("GUIText");
		lTextPrefab.AddComponent<GUIText>();
		GameObject lTexturePrefab = Player.CreatePrefab("GUITexture");
		lTexturePrefab.AddComponent<GUITexture>();
		RxAssetManager lAssets = new GameObject("RxAssetManager").AddComponent<RxAssetManager>();
		lAssets.PrefabGUIText = lTextPrefab;
		lAssets.PrefabGUITexture = lTexturePrefab;
		lAssets.PrefabGUITextureNoBorder = lTexturePrefab;
		lAssets.mTextureBase = new Texture[0];
		lAssets.mFootballerMaterials = new Material(Shader.Find("Diffuse")) { name = "Footballer" };
		lAssets.mFootballerMaterialsSimple = new Material(Shader.Find("Diffuse")) { name = "FootballerSimple" };
		lAssets.mPrefabLine = lLinePrefab;
		lAssets.m_Fonts = lFonts;
		lAssets.ConePrefab = lConePrefab;
		lAssets.ConeMaterial = new Material(Shader.Find("Diffuse")) { name = "Cone" };
		lAssets.ConeMaterialSelect = new Material(Shader.Find("Diffuse")) { name = "ConeSelect" };

		foreach (string lBall in new string[] { "StandardBallObject", "StandardBallObject2" })
		{
			GameObject lObject = new GameObject(lBall);
			lObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse")) { name = "Ball" };
			lObject.AddComponent<RxBallUpdater>();
		}

		new GameObject("RxHTTPRequest").AddComponent<RxHTTPRequest>();
		new GameObject("RxMoveDownloadMgr").AddComponent<RxMoveDownloadMgr>();
		new GameObject("RxStoreKit").AddComponent<RxStoreKit>();

		for (int i = 0; i < 4; i++)
		{
			new GameObject("NumberIcon" + (i + 1)).AddComponent<RxNumberIcon>().BipId = i;
			GameObject lWalk = new GameObject("LoopLijn" + (i + 1));
			lWalk.AddComponent<MeshFilter>();
			lWalk.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Transparent/Diffuse")) { name = "LoopLijn" };
			lWalk.AddComponent<RxLoopLijn>().BipId = i;
		}

		foreach (string lName in new string[] { "RxPrim", "RxBoarding" })
		{
			GameObject lObject = new GameObject(lName);
			lObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse")) { name = lName };
			lObject.AddComponent(lName);
		}
	}
}
