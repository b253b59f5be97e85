/*
 * Declares static logging entry points for single objects, ArrayList and Hashtable results, plus
 * helpers that append those collections to a StringBuilder.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Text;

public class RxResultLogger : UnityEngine.Object
{
	public RxResultLogger ()
	{
	}
	
	public static void logObject (System.Object result)
	{
	}


	public static void logArraylist (ArrayList result)
	{
	}


	public static void logHashtable (Hashtable result)
	{
	}


	public static void addHashtableToString (StringBuilder builder, Hashtable item)
	{
	}

	public static void addArraylistToString (StringBuilder builder, ArrayList result)
	{
	}
}
