using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The store object of the scene: asks the billing service to buy or restore and keeps its
/// answer for the menu page's store states.
/// </summary>
public class RxStoreKit : MonoBehaviour
{
    public static RxStoreKit mThis;
    public bool mAnswered = false;
    public List<string> mPaidProducts = new List<string>();

    void Awake()
    {
        mThis = this;
    }

    public string downloadFolder { get { return RxMoveDownloadMgr.mThis.downloadFolder; } }

    public static GUIStyle GetStyleCopy(string pStyleStr)
    {
        return new GUIStyle(RxApplication.mThis.mGUISkin.GetStyle(pStyleStr));
    }

    public void Buy(string pProductId)
    {
        mAnswered = false;
        mPaidProducts.Clear();
        BillingService.Purchase(pProductId, (pPaid) =>
        {
            if (pPaid)
            {
                mPaidProducts.Add(pProductId);
            }
            mAnswered = true;
        });
    }

    public void Restore()
    {
        mAnswered = false;
        mPaidProducts.Clear();
        BillingService.Restore((pProductIds) =>
        {
            mPaidProducts.AddRange(pProductIds);
            mAnswered = true;
        });
    }
}
