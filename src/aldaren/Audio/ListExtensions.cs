using System;
using System.Collections.Generic;

namespace aldaren.Audio
{
	public static class ListExtensions
	{
		/// <summary>
		/// Calls action with each element's index and the element.
		/// </summary>
		public static void Each<T>(this List<T> list, Action<int, T> action)
		{
			for (int i = 0; i < list.Count; i++)
			{
				action(i, list[i]);
			}
		}
	}
}
