	/*
	 * Defines full-screen info dialogs built on RxDialog, for the category, level and
	 * move-selection flow and for showing level stars. Each DoCreate sets the dialog's anchor and
	 * size from the screen scale, calls Calc, and then lays out a title label, a message text area
	 * and a textured close button inside the panel style's padding. Each Draw paints the panel
	 * background, lets base.Draw render those controls, and in four classes adds a bottom-right
	 * action button. That button sets mRemoved and passes the stored mSelectedButton to the parent
	 * page when the parent is an RxHandlerMenuPage, so callers must set mSelectedButton before the
	 * dialog is clicked.
	 */
	using System.Diagnostics;
	using P31RestKit;
	using System.Xml.Serialization;
	using System.Runtime.Serialization.Formatters;
	using System.Runtime.Serialization.Formatters.Binary;
	using UnityEngine;
	using Debug = UnityEngine.Debug;
	using System.Linq;
	using System.Security;

	/// <summary>
	/// Holds only an empty constructor; it has no fields or methods of its own.
	/// </summary>
	public class RxHandlerMenuPageDialogs {

		public RxHandlerMenuPageDialogs ()
		{
		}
	}


	/// <summary>
	/// Category dialog: its action button returns the stored category button to the parent page
	/// through CategoryBtnHCB.
	/// </summary>
	public class RxCategoryInfo : RxDialog {
		/// <summary>
		/// The category button shown in this dialog; the creator sets it after CreateDlg. If it
		/// stays null, clicking the action button still closes the dialog but sends nothing to the
		/// page.
		/// </summary>
		public RxMenuPageWizardCategoryButton mSelectedButton = null;

		public RxCategoryInfo (RxMenuPage pParentPage, string pTitleStr, string pMessageStr, float pX, float pY, float pWidth, float pHeight, RxDialog.HandleCallBack pHCB)
			: base(pParentPage, pTitleStr, pMessageStr, pX, pY, pWidth, pHeight, pHCB) 
		{
		}

		/// <summary>
		/// Static factory with the same parameter list as the constructor; it returns the instance
		/// typed as the base RxDialog, so callers must cast to reach mSelectedButton.
		/// </summary>
		public static RxDialog CreateDlg (RxMenuPage pParentPage, string pTitle, string pMsg, float pX, float pY, float pW, float pH, RxDialog.HandleCallBack pHCB)
		{
			return new RxCategoryInfo (pParentPage, pTitle, pMsg, pX, pY, pW, pH, pHCB); 
		}

		/// <summary>
		/// Its signature fits RxDialog.HandleCallBack, so it can be passed as pHCB; the body is
		/// empty and reacts to no button.
		/// </summary>
		public static void HandleCB (RxDialog pDlg, bool pOk, RxDialog.TDialogButtonClick pButton)
		{
		}

		/// <summary>
		/// The incoming pWidth and pHeight are not used for the frame. The position and size are
		/// always recomputed from the screen, so every dialog of this type covers the same area
		/// whatever the caller passes.
		/// </summary>
		protected override void DoCreate (string pTitleStr, string pMessageStr, float pWidth, float pHeight)
		{
			// Clearing first keeps the title, text area and close button from being added twice
			// when DoCreate runs again on the same dialog.
			mControls.Clear();
			Debug.Log (this.GetType() + ".DoCreate");
			float x,y,w,h;

			// Both branches assign the same values, so the layout does not depend on isMobile.
			// Worked example, with screenScale (1,1), a design height of 1080 and a screen width
			// of 1920: x = 17, y = 0.079*1080 = 85.32, w = 1920 - 36 = 1884 and h = 0.82*1080 =
			// 885.6, which leaves a 17-pixel margin on the left and 19 on the right.
			if (!RxApplication.isMobile) { 
				x = 17 * FendaRoGUI.screenScale.x; 
				y = (.079f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y; 
				w = (FendaRoGUI.screen.width - (36 * FendaRoGUI.screenScale.x));
				h = (0.82f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y;
			} else {
				x = 17 * FendaRoGUI.screenScale.x; 
				y = (.079f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y; 
				w = (FendaRoGUI.screen.width - (36 * FendaRoGUI.screenScale.x));
				h = (0.82f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y;
			}

			RxMenuGUIStyle controlstyle = RxMenuGUIStyle.RxLabelL;

			// These fields must be written before the Calc call below, because mRect is read right
			// after that call to build ActiveRect.
			mAnchorRelativeX = x;
			mAnchorRelativeY = y;
			mWidth = w;
			mHeight = h;

			// Align
			Calc(true);

			// Title Panel
			GUIStyle x_style = RxGUITools.GetStyle (RxMenuGUIStyle.RxMenuPanel);

			// ActiveRect starts at the padding offsets, not at mRect.x and mRect.y, so the child
			// controls are placed relative to the dialog itself. It is the panel's inner area:
			// with padding 20 on every side and mRect 1884 wide, it spans 1844 pixels from x = 20.
			Rect ActiveRect = new Rect( x_style.padding.left, 
				x_style.padding.top, 
				mRect.width - (x_style.padding.left+x_style.padding.right), 
				mRect.height - (x_style.padding.top+x_style.padding.bottom)  );

			// Title
			x_style = RxGUITools.GetStyle (RxMenuGUIStyle.RxLabelXL);
			// This fixed 90-pixel band at the top of ActiveRect holds the title, and the text area
			// below starts at yMin + 90.
			float title_height = 90;
			// The title is inset by 40 on each side, so its width is ActiveRect.width - 80 and its
			// centered text stays clear of the corners.
			mTitle = new RxGUILabel( this, RxGUIControl.TAlignment.TOPLEFT, ActiveRect.xMin + 40, ActiveRect.yMin, ActiveRect.width -80, title_height, pTitleStr);
			mTitle.SetAlignment(TextAnchor.MiddleCenter);

			mTitle.SetStyle(RxMenuGUIStyle.RxLabelXL);

			// calc remaining control positions
			float msg_w = ActiveRect.width;
			// It subtracts the title band and a further 90 pixels at the bottom, the same height
			// as the action button that Draw places there, so the message text ends above that
			// button.
			float msg_h = ActiveRect.height - title_height - 90;

			// Both outcomes of the condition are RxLabelS, so the message style is the same on
			// every platform.
			controlstyle = (!RxApplication.mSettings.IsMobile) ? RxMenuGUIStyle.RxLabelS : RxMenuGUIStyle.RxLabelS;
			mMessageBox = new RxGUITextArea(controlstyle, this, RxGUIControl.TAlignment.TOPLEFT, ActiveRect.xMin, ActiveRect.yMin + title_height, msg_w, msg_h, pMessageStr);

			// The close-button textures are looked up by resource name at creation; a missing
			// asset yields null, and the lines below log whether each was found.
			Texture2D btn_tex = Resources.Load ("btn_quit") as Texture2D;
			Texture2D btn_act_tex = Resources.Load ("btn_quit_active") as Texture2D;
			Debug.Log ("Normal Valid Texture == " + (btn_tex != null).ToString ());
			Debug.Log ("ActiveValid Texture == " + (btn_act_tex != null).ToString ());

			// When the normal texture is missing, the button falls back to 80x80 and the null
			// textures are still passed on.
			float btn_w = (btn_tex != null)? btn_tex.width : 80;
			float btn_h = (btn_tex != null)? btn_tex.height : 80;
			// btn_x = mRect.width - btn_w and btn_y = 0 pin the close button to the dialog's
			// top-right corner; with a 64-pixel texture on an 1884-wide dialog it starts at x =
			// 1820. It has empty text, so only the textures show.
			float btn_x = mRect.width - btn_w;
			float btn_y = 0;
			// This becomes the dialog's cancel control; the active texture is passed for both of
			// the last two states.
			mCancelButton = new RxGUIButton (RxMenuGUIStyle.button, this, RxGUIControl.TAlignment.TOPLEFT, btn_x, btn_y, btn_w, btn_h, "", "");
			mCancelButton.SetBackgroundTextures (btn_tex, btn_act_tex, btn_act_tex);


			// Calc runs again after the controls exist, so the title, message and close button are
			// aligned against the final frame.
			Calc(true);

		}

		/// <summary>
		/// Draw runs on every IMGUI event. The panel is painted first, base.Draw renders the child
		/// controls over it, and the action button is drawn last so it sits on top.
		/// </summary>
		public override bool Draw ()
		{
			GUIStyle sty = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuPanel);
			// The background label uses the full mRect, so the panel style covers the whole dialog
			// behind the title and text.
			Rect rect = mRect;

			// Full body Black
			FendaRoGUI.Label (rect, "", sty);

			// The base result is returned unchanged; clicking the action button below does not
			// change what Draw returns.
			bool result = base.Draw ();

			// Buttons
			float btn_w = 360;
			float btn_h = 90;
			// The button is placed against mRect.xMax and yMax. For 360x90 this gives x = xMax -
			// 363.6 and y = yMax - 94.5, leaving a small gap to the right and bottom edges.
			float btn_x = mRect.xMax - 1.01f * btn_w;
			float btn_y = mRect.yMax - 1.05f* btn_h;
			sty = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxMenuButton);
			rect = new Rect(btn_x, btn_y, btn_w, btn_h);

			// The caption is looked up in RxTranslations by key; GUI.Button returns true for the
			// event in which the click completes.
			bool bLocationSelected = GUI.Button(rect, RxTranslations.Get("txt_bekijken"), sty);

			// mRemoved is set even when no callback follows below, so a click always closes the
			// dialog.
			if(bLocationSelected) {
				mRemoved = true;

				// The cast yields null for any other page type, and then the selection is not
				// forwarded.
				RxHandlerMenuPage page = mParentPage as RxHandlerMenuPage;

				// we have to communicate the button to the parent,
				// we do this here to avoid adding fields to RxGUIKeyboardButton
				if(mSelectedButton != null && page != null) {
					// The category button is handed to the page, which continues the selection
					// flow.
					page.CategoryBtnHCB(mSelectedButton);
				}
			}

			return result;
		}

	}

	// This is the screen that loads after the category selection.  This shows the list of levels to the user.
	public class RxLevelInfo : RxDialog {
		/// <summary>
		/// The level button that the parent page gets back through LevelBtnHCB; it is null until
		/// the creator sets it.
		/// </summary>
		public RxMenuPageWizardLevelButton mSelectedButton = null;

		public RxLevelInfo (RxMenuPage pParentPage, string pTitleStr, string pMessageStr, float pX, float pY, float pWidth, float pHeight, RxDialog.HandleCallBack pHCB)
			: base(pParentPage, pTitleStr, pMessageStr, pX, pY, pWidth, pHeight, pHCB) 
		{
		}
			
		public static RxDialog CreateDlg (RxMenuPage pParentPage, string pTitle, string pMsg, float pX, float pY, float pW, float pH, RxDialog.HandleCallBack pHCB)
		{
			return new RxLevelInfo (pParentPage, pTitle, pMsg, pX, pY, pW, pH, pHCB); 
		}

		public static void HandleCB (RxDialog pDlg, bool pOk, RxDialog.TDialogButtonClick pButton)
		{
		}

		/// <summary>
		/// Same layout steps as the category dialog: a fixed screen-based frame, Calc, a title
		/// band, a message area shortened by 90 for the action button, and a top-right close
		/// button. It writes no creation log.
		/// </summary>
		protected override void DoCreate (string pTitleStr, string pMessageStr, float pWidth, float pHeight)
		{
			mControls.Clear();
			float x,y,w,h;

			if (!RxApplication.isMobile) { 
				x = 17 * FendaRoGUI.screenScale.x; 
				y = (.079f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y; 
				w = (FendaRoGUI.screen.width - (36 * FendaRoGUI.screenScale.x));
				h = (0.82f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y;
			} else {
				x = 17 * FendaRoGUI.screenScale.x; 
				y = (.079f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y; 
				w = (FendaRoGUI.screen.width - (36 * FendaRoGUI.screenScale.x));
				h = (0.82f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y;
			}

			RxMenuGUIStyle controlstyle = RxMenuGUIStyle.RxLabelL;

			mAnchorRelativeX = x;
			mAnchorRelativeY = y;
			mWidth = w;
			mHeight = h;

			// Align
			Calc(true);

			// Title Panel
			GUIStyle x_style = RxGUITools.GetStyle (RxMenuGUIStyle.RxMenuPanel);

			Rect ActiveRect = new Rect( x_style.padding.left, 
				x_style.padding.top, 
				mRect.width - (x_style.padding.left+x_style.padding.right), 
				mRect.height - (x_style.padding.top+x_style.padding.bottom)  );

			// Title
			x_style = RxGUITools.GetStyle (RxMenuGUIStyle.RxLabelXL);
			float title_height = 90;
			mTitle = new RxGUILabel( this, RxGUIControl.TAlignment.TOPLEFT, ActiveRect.xMin + 40, ActiveRect.yMin, ActiveRect.width - 80, title_height, pTitleStr);
			mTitle.SetAlignment(TextAnchor.MiddleCenter);

			mTitle.SetStyle(RxMenuGUIStyle.RxLabelXL);

			// calc remaining control positions
			float msg_w = ActiveRect.width;
			// The 90 pixels left at the bottom match the btn_h of the action button drawn in Draw.
			float msg_h = ActiveRect.height - title_height - 90;

			controlstyle = (!RxApplication.mSettings.IsMobile) ? RxMenuGUIStyle.RxLabelS : RxMenuGUIStyle.RxLabelS;
			mMessageBox = new RxGUITextArea(controlstyle, this, RxGUIControl.TAlignment.TOPLEFT, ActiveRect.xMin, ActiveRect.yMin + title_height, msg_w, msg_h, pMessageStr);

			Texture2D btn_tex = Resources.Load ("btn_quit") as Texture2D;
			Texture2D btn_act_tex = Resources.Load ("btn_quit_active") as Texture2D;

			float btn_w = (btn_tex != null)? btn_tex.width : 80;
			float btn_h = (btn_tex != null)? btn_tex.height : 80;
			float btn_x = mRect.width - btn_w;
			float btn_y = 0;
			mCancelButton = new RxGUIButton(RxMenuGUIStyle.button, this, RxGUIControl.TAlignment.TOPLEFT, btn_x, btn_y, btn_w, btn_h, "", "");
			mCancelButton.SetBackgroundTextures(btn_tex, btn_act_tex, btn_act_tex);

			Calc(true);
		}

		/// <summary>
		/// Same draw order as the other dialogs; only the callback differs, since a click forwards
		/// the level button through LevelBtnHCB.
		/// </summary>
		public override bool Draw ()
		{
			GUIStyle sty = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuPanel);
			Rect rect = mRect;

			// Full body Black
			FendaRoGUI.Label (rect, "", sty);

			bool result = base.Draw ();

			// Buttons
			float btn_w = 360;
			float btn_h = 90;
			// With a 360x90 button, x = xMax - 363.6 and y = yMax - 94.5, placing it in the
			// bottom-right corner.
			float btn_x = mRect.xMax - 1.01f * btn_w;
			float btn_y = mRect.yMax - 1.05f* btn_h;
			sty = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxMenuButton);
			rect = new Rect(btn_x, btn_y, btn_w, btn_h);

			bool bLocationSelected = GUI.Button(rect, RxTranslations.Get("txt_bekijken"), sty);

			if(bLocationSelected) {
				mRemoved = true;

				RxHandlerMenuPage page = mParentPage as RxHandlerMenuPage;

				// we have to communicate the button to the parent,
				// we do this here to avoid adding fields to RxGUIKeyboardButton
				if(mSelectedButton != null && page != null) {
					// The parent receives the level the user confirmed; nothing is sent if
					// mSelectedButton was never set.
					page.LevelBtnHCB(mSelectedButton);
				}
			}

			return result;
		}

	}

	// This is the screen that shows when you press on the move line on the OverView screen for every level
	public class RxMoveMsgInfo : RxDialog {
		/// <summary>
		/// The moves button that is sent back through MovesBtnHCB when the action button is
		/// clicked.
		/// </summary>
		public RxMenuPageWizardMovesButton mSelectedButton = null;

		public RxMoveMsgInfo (RxMenuPage pParentPage, string pTitleStr, string pMessageStr, float pX, float pY, float pWidth, float pHeight, RxDialog.HandleCallBack pHCB)
			: base(pParentPage, pTitleStr, pMessageStr, pX, pY, pWidth, pHeight, pHCB) 
		{
		}

		public static RxDialog CreateDlg (RxMenuPage pParentPage, string pTitle, string pMsg, float pX, float pY, float pW, float pH, RxDialog.HandleCallBack pHCB)
		{
			return new RxMoveMsgInfo (pParentPage, pTitle, pMsg, pX, pY, pW, pH, pHCB); 
		}

		public static void HandleCB (RxDialog pDlg, bool pOk, RxDialog.TDialogButtonClick pButton)
		{
		}

		/// <summary>
		/// The layout matches the category and level dialogs: anchor and size from the screen
		/// scale, two Calc calls around the control creation, and 90 pixels reserved above and
		/// below the message text.
		/// </summary>
		protected override void DoCreate (string pTitleStr, string pMessageStr, float pWidth, float pHeight)
		{
			mControls.Clear();
			Debug.Log (this.GetType() + ".DoCreate");
			float x,y,w,h;

			if (!RxApplication.isMobile) { 
				x = 17 * FendaRoGUI.screenScale.x; 
				y = (.079f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y; 
				w = (FendaRoGUI.screen.width - (36 * FendaRoGUI.screenScale.x));
				h = (0.82f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y;
			} else {
				x = 17 * FendaRoGUI.screenScale.x; 
				y = (.079f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y; 
				w = (FendaRoGUI.screen.width - (36 * FendaRoGUI.screenScale.x));
				h = (0.82f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y;
			}

			RxMenuGUIStyle controlstyle = RxMenuGUIStyle.RxLabelL;

			mAnchorRelativeX = x;
			mAnchorRelativeY = y;
			mWidth = w;
			mHeight = h;

			// Align
			Calc(true);

			// Title Panel
			GUIStyle x_style = RxGUITools.GetStyle (RxMenuGUIStyle.RxMenuPanel);

			Rect ActiveRect = new Rect( x_style.padding.left, 
				x_style.padding.top, 
				mRect.width - (x_style.padding.left+x_style.padding.right), 
				mRect.height - (x_style.padding.top+x_style.padding.bottom)   );

			// Title
			x_style = RxGUITools.GetStyle (RxMenuGUIStyle.RxLabelXL);
			float title_height = 90;
			mTitle = new RxGUILabel( this, RxGUIControl.TAlignment.TOPLEFT, ActiveRect.xMin + 40, ActiveRect.yMin, ActiveRect.width -80, title_height, pTitleStr);
			mTitle.SetAlignment(TextAnchor.MiddleCenter);

			mTitle.SetStyle(RxMenuGUIStyle.RxLabelXL);

			// calc remaining control positions
			float msg_w = ActiveRect.width;
			// As in the other dialogs, ActiveRect.height - 180 leaves room for the 90-pixel title
			// and the 90-pixel action button.
			float msg_h = ActiveRect.height - title_height - 90;

			controlstyle = (!RxApplication.mSettings.IsMobile) ? RxMenuGUIStyle.RxLabelS : RxMenuGUIStyle.RxLabelS;
			mMessageBox = new RxGUITextArea(controlstyle, this, RxGUIControl.TAlignment.TOPLEFT, ActiveRect.xMin, ActiveRect.yMin + title_height, msg_w, msg_h, pMessageStr);

			Texture2D btn_tex = Resources.Load ("btn_quit") as Texture2D;
			Texture2D btn_act_tex = Resources.Load ("btn_quit_active") as Texture2D;
			Debug.Log ("Normal Valid Texture == " + (btn_tex != null).ToString ());
			Debug.Log ("ActiveValid Texture == " + (btn_act_tex != null).ToString ());

			float btn_w = (btn_tex != null)? btn_tex.width : 80;
			float btn_h = (btn_tex != null)? btn_tex.height : 80;
			float btn_x = mRect.width - btn_w;
			float btn_y = 0;
			mCancelButton = new RxGUIButton (RxMenuGUIStyle.button, this, RxGUIControl.TAlignment.TOPLEFT, btn_x, btn_y, btn_w, btn_h, "", "");
			mCancelButton.SetBackgroundTextures (btn_tex, btn_act_tex, btn_act_tex);

			Calc(true);

		}

		/// <summary>
		/// This dialog's action button uses a different caption key but the same removal and
		/// callback pattern, forwarding to MovesBtnHCB.
		/// </summary>
		public override bool Draw ()
		{
			GUIStyle sty = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuPanel);
			Rect rect = mRect;

			// Full body Black
			FendaRoGUI.Label (rect, "", sty);

			bool result = base.Draw ();

			// Buttons
			float btn_w = 360;
			float btn_h = 90;
			float btn_x = mRect.xMax - 1.01f * btn_w;
			float btn_y = mRect.yMax - 1.05f* btn_h;
			sty = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxMenuButton);
			rect = new Rect(btn_x, btn_y, btn_w, btn_h);

			// The caption comes from RxTranslations; a click both removes the dialog and, when
			// possible, passes the moves button on.
			bool bLocationSelected = GUI.Button(rect, RxTranslations.Get("txt_speel_oefening"), sty);

			if(bLocationSelected) {
				mRemoved = true;

				RxHandlerMenuPage page = mParentPage as RxHandlerMenuPage;

				// we have to communicate the button to the parent,
				// we do this here to avoid adding fields to RxGUIKeyboardButton
				if(mSelectedButton != null && page != null) {
					page.MovesBtnHCB(mSelectedButton);
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Acknowledgement variant of the moves dialog: its message is top-centered and its OK button
	/// is smaller, but a click reaches the same MovesBtnHCB as RxMoveMsgInfo.
	/// </summary>
	public class RxMoveMsgOk : RxDialog {
		/// <summary>
		/// Sent to MovesBtnHCB on OK, so this dialog and RxMoveMsgInfo lead the page down the same
		/// path.
		/// </summary>
		public RxMenuPageWizardMovesButton mSelectedButton = null;

		public RxMoveMsgOk (RxMenuPage pParentPage, string pTitleStr, string pMessageStr, float pX, float pY, float pWidth, float pHeight, RxDialog.HandleCallBack pHCB)
			: base(pParentPage, pTitleStr, pMessageStr, pX, pY, pWidth, pHeight, pHCB) 
		{
		}

		public static RxDialog CreateDlg (RxMenuPage pParentPage, string pTitle, string pMsg, float pX, float pY, float pW, float pH, RxDialog.HandleCallBack pHCB)
		{
			return new RxMoveMsgOk (pParentPage, pTitle, pMsg, pX, pY, pW, pH, pHCB); 
		}

		public static void HandleCB (RxDialog pDlg, bool pOk, RxDialog.TDialogButtonClick pButton)
		{
		}

		protected override void DoCreate (string pTitleStr, string pMessageStr, float pWidth, float pHeight)
		{
			mControls.Clear();
			Debug.Log (this.GetType() + ".DoCreate");
			float x,y,w,h;

			if (!RxApplication.isMobile) { 
				x = 17 * FendaRoGUI.screenScale.x; 
				y = (.079f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y; 
				w = (FendaRoGUI.screen.width - (36 * FendaRoGUI.screenScale.x));
				h = (0.82f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y;
			} else {
				x = 17 * FendaRoGUI.screenScale.x; 
				y = (.079f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y; 
				w = (FendaRoGUI.screen.width - (36 * FendaRoGUI.screenScale.x));
				h = (0.82f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y;
			}

			RxMenuGUIStyle controlstyle = RxMenuGUIStyle.RxLabelL;

			mAnchorRelativeX = x;
			mAnchorRelativeY = y;
			mWidth = w;
			mHeight = h;

			// Align
			Calc(true);

			// Title Panel
			GUIStyle x_style = RxGUITools.GetStyle (RxMenuGUIStyle.RxMenuPanel);

			Rect ActiveRect = new Rect( x_style.padding.left, 
				x_style.padding.top, 
				mRect.width - (x_style.padding.left+x_style.padding.right), 
				mRect.height - (x_style.padding.top+x_style.padding.bottom)  );

			// Title
			x_style = RxGUITools.GetStyle (RxMenuGUIStyle.RxLabelXL);
			float title_height = 90;
			mTitle = new RxGUILabel( this, RxGUIControl.TAlignment.TOPLEFT, ActiveRect.xMin + 40, ActiveRect.yMin, ActiveRect.width -80, title_height, pTitleStr);
			mTitle.SetAlignment(TextAnchor.MiddleCenter);

			mTitle.SetStyle(RxMenuGUIStyle.RxLabelXL);

			// calc remaining control positions
			float msg_w = ActiveRect.width;
			float msg_h = ActiveRect.height - title_height - 90;

			controlstyle = (!RxApplication.mSettings.IsMobile) ? RxMenuGUIStyle.RxLabelS : RxMenuGUIStyle.RxLabelS;
			mMessageBox = new RxGUITextArea(controlstyle, this, RxGUIControl.TAlignment.TOPLEFT, ActiveRect.xMin, ActiveRect.yMin + title_height, msg_w, msg_h, pMessageStr);
			// The text is aligned to the top center of its area, while the other dialogs keep the
			// text area's default alignment.
			mMessageBox.mContentAlignment = TextAnchor.UpperCenter;

			Texture2D btn_tex = Resources.Load ("btn_quit") as Texture2D;
			Texture2D btn_act_tex = Resources.Load ("btn_quit_active") as Texture2D;
			Debug.Log ("Normal Valid Texture == " + (btn_tex != null).ToString ());
			Debug.Log ("ActiveValid Texture == " + (btn_act_tex != null).ToString ());

			float btn_w = (btn_tex != null)? btn_tex.width : 80;
			float btn_h = (btn_tex != null)? btn_tex.height : 80;
			float btn_x = mRect.width - btn_w;
			float btn_y = 0;
			mCancelButton = new RxGUIButton (RxMenuGUIStyle.button, this, RxGUIControl.TAlignment.TOPLEFT, btn_x, btn_y, btn_w, btn_h, "", "");
			mCancelButton.SetBackgroundTextures (btn_tex, btn_act_tex, btn_act_tex);


			Calc(true);



		}

		public override bool Draw ()
		{
			GUIStyle sty = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuPanel);
			Rect rect = mRect;

			// Full body Black
			FendaRoGUI.Label (rect, "", sty);

			bool result = base.Draw ();

			// Buttons
			float btn_w = 256;
			// The OK button is 256x80, so with the 1.01 and 1.05 factors its corner sits at xMax -
			// 258.56 and yMax - 84. That is 6 pixels higher than the 90-pixel area reserved in
			// DoCreate, so it stays below the message text.
			float btn_h = 80;
			float btn_x = mRect.xMax - 1.01f * btn_w;
			float btn_y = mRect.yMax - 1.05f* btn_h;
			sty = RxGUITools.GetStyleCopy(RxMenuGUIStyle.RxMenuButton);
			rect = new Rect(btn_x, btn_y, btn_w, btn_h);

			bool bLocationSelected = GUI.Button(rect, RxTranslations.Get("button_ok"), sty);

			if(bLocationSelected) {
				mRemoved = true;

				RxHandlerMenuPage page = mParentPage as RxHandlerMenuPage;

				// we have to communicate the button to the parent,
				// we do this here to avoid adding fields to RxGUIKeyboardButton
				if(mSelectedButton != null && page != null) {
					// The same callback as the info variant; the page cannot tell from this call
					// which of the two dialogs sent it.
					page.MovesBtnHCB(mSelectedButton);
				}
			}

			return result;
		}
	}

	// This is the screen that appears on Table 0, showing how many stars you received from the level.  You will see this screen when
	// you exit a level.  This is also the screen that appears when you click on the progress bar on every level in the OverView screen       
	public class RxStarsInfo : RxDialog {
		/// <summary>
		/// The move data attached to this stars dialog by its creator; Draw here reads nothing from
		/// it.
		/// </summary>
		public RxMoveInfo mMove = null;

		public RxStarsInfo (RxMenuPage pParentPage, string pTitleStr, string pMessageStr, float pX, float pY, float pWidth, float pHeight, RxDialog.HandleCallBack pHCB)
			: base(pParentPage, pTitleStr, pMessageStr, pX, pY, pWidth, pHeight, pHCB) 
		{
		}

		public static RxDialog CreateDlg (RxMenuPage pParentPage, string pTitle, string pMsg, float pX, float pY, float pW, float pH, RxDialog.HandleCallBack pHCB)
		{
			return new RxStarsInfo (pParentPage, pTitle, pMsg, pX, pY, pW, pH, pHCB); 
		}

		public static void HandleCB (RxDialog pDlg, bool pOk, RxDialog.TDialogButtonClick pButton)
		{
		}

		protected override void DoCreate (string pTitleStr, string pMessageStr, float pWidth, float pHeight)
		{
			mControls.Clear();
			Debug.Log (this.GetType() + ".DoCreate");
			float x,y,w,h;

			if (!RxApplication.isMobile) { 
				x = 17 * FendaRoGUI.screenScale.x; 
				y = (.079f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y; 
				w = (FendaRoGUI.screen.width - (36 * FendaRoGUI.screenScale.x));
				h = (0.82f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y;
			} else {
				x = 17 * FendaRoGUI.screenScale.x; 
				y = (.079f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y; 
				w = (FendaRoGUI.screen.width - (36 * FendaRoGUI.screenScale.x));
				h = (0.82f * RxGUITools.mDesignScreenHeight) * FendaRoGUI.screenScale.y;
			}

			RxMenuGUIStyle controlstyle = RxMenuGUIStyle.RxLabelL;

			mAnchorRelativeX = x;
			mAnchorRelativeY = y;
			mWidth = w;
			mHeight = h;

			// Align
			Calc(true);

			// Title Panel
			GUIStyle x_style = RxGUITools.GetStyle (RxMenuGUIStyle.RxMenuPanel);

			Rect ActiveRect = new Rect( x_style.padding.left, 
				x_style.padding.top, 
				mRect.width - (x_style.padding.left+x_style.padding.right), 
				mRect.height - (x_style.padding.top+x_style.padding.bottom)   );

			// Title
			x_style = RxGUITools.GetStyle (RxMenuGUIStyle.RxLabelXL);
			float title_height = 90;
			mTitle = new RxGUILabel( this, RxGUIControl.TAlignment.TOPLEFT, ActiveRect.xMin + 40, ActiveRect.yMin, ActiveRect.width -80, title_height, pTitleStr);
			mTitle.SetAlignment(TextAnchor.MiddleCenter);

			mTitle.SetStyle(RxMenuGUIStyle.RxLabelXL);

			// calc remaining control positions
			float msg_w = ActiveRect.width;
			// Only the title band is subtracted, because this dialog draws no bottom action
			// button, so the message area runs to the panel's lower padding.
			float msg_h = ActiveRect.height - title_height;

			controlstyle = (!RxApplication.mSettings.IsMobile) ? RxMenuGUIStyle.RxLabelS : RxMenuGUIStyle.RxLabelS;
			mMessageBox = new RxGUITextArea(controlstyle, this, RxGUIControl.TAlignment.TOPLEFT, ActiveRect.xMin, ActiveRect.yMin + title_height, msg_w, msg_h, pMessageStr);

			Texture2D btn_tex = Resources.Load ("btn_quit") as Texture2D;
			Texture2D btn_act_tex = Resources.Load ("btn_quit_active") as Texture2D;
			Debug.Log ("Normal Valid Texture == " + (btn_tex != null).ToString ());
			Debug.Log ("ActiveValid Texture == " + (btn_act_tex != null).ToString ());

			float btn_w = (btn_tex != null)? btn_tex.width : 80;
			float btn_h = (btn_tex != null)? btn_tex.height : 80;
			float btn_x = mRect.width - btn_w;
			float btn_y = 0;
			mCancelButton = new RxGUIButton (RxMenuGUIStyle.button, this, RxGUIControl.TAlignment.TOPLEFT, btn_x, btn_y, btn_w, btn_h, "", "");
			mCancelButton.SetBackgroundTextures (btn_tex, btn_act_tex, btn_act_tex);

			Calc(true);

		}

		/// <summary>
		/// Only the panel background and the base controls are drawn; the dialog is closed through
		/// the base class's controls, such as the close button made in DoCreate.
		/// </summary>
		public override bool Draw ()
		{
			GUIStyle sty = RxGUITools.GetStyle(RxMenuGUIStyle.RxMenuPanel);
			Rect rect = mRect;

			// Full body Black
			FendaRoGUI.Label (rect, "", sty);

			bool result = base.Draw ();
			return result;
		}

	}
