// Stand-in of the Prime31 plug-in's ActionExtensions: raises an event's handlers, if any.
using System;

namespace Prime31
{
	public static class ActionExtensions
	{
		public static void fire<T>(this Action<T> pHandler, T pParameter)
		{
			if (pHandler != null) { pHandler(pParameter); }
		}
	}
}
