// Stand-in of the platform's in-app billing service. Nothing is paid here: a purchase answers
// unpaid and a restore gives back nothing, unless a test has called SetPaid for a product.
using System;
using System.Collections.Generic;

public static class BillingService
{
	static readonly List<string> mPaid = new List<string>();

	/// For tests only: the product counts as paid from now on.
	public static void SetPaid(string pProductId)
	{
		if (!mPaid.Contains(pProductId)) { mPaid.Add(pProductId); }
	}

	/// For tests only: nothing is paid any more.
	public static void Clear() { mPaid.Clear(); }

	public static void Purchase(string pProductId, Action<bool> pAnswer) { pAnswer(mPaid.Contains(pProductId)); }

	public static void Restore(Action<string[]> pAnswer) { pAnswer(mPaid.ToArray()); }
}
