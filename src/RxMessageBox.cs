/*
 * Shows a 300x200 message window centred on FendaRoGUI.screen; the base constructor creates it
 * with the standard callback, then the text is stored through Print and MessageDraw replaces that
 * callback.
 */
using UnityEngine;

public class RxMessageBox : RxWindow
{
    /// <summary>
    /// A 300x200 box centred on FendaRoGUI.screen. The MessageDraw callback replaces the standard
    /// text-area callback.
    /// </summary>
    public RxMessageBox(string pTitleStr, string pMessageStr) : base((FendaRoGUI.screen.width - 300) / 2, (FendaRoGUI.screen.height - 200) / 2, 300, 200, pTitleStr)
    {
        Print(pMessageStr);
        SetDrawCallBack(new HandleDrawCB(MessageDraw));
    }
    public void MessageDraw(RxWindow pWindow, int windowID)
    {
        GUILayout.Space(8);
        GUILayout.BeginVertical(GUI.skin.GetStyle("box"));
        {
            GUILayout.Label(mWindowTextStr);
        }
        GUILayout.EndVertical();
        GUILayout.BeginVertical();
        {

            GUILayout.Space(8);
            if (GUILayout.Button(RxTranslations.Get("button_ok")))
            {
                // Only clears mVisible, so Draw returns early and the box stops appearing.
                mVisible = false;
            }
        }
        GUILayout.EndVertical();
    }
}
