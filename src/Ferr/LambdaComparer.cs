/*
 * Wraps a two-argument comparison delegate as an IComparer, so sorting APIs can take a lambda
 * directly.
 */
using System;
using System.Collections.Generic;

namespace Ferr
{
	public class LambdaComparer<T> : IComparer<T>
	{
		private readonly Func<T, T, int> func;

		public LambdaComparer(Func<T, T, int> comparerFunc)
		{
			func = comparerFunc;
		}

		public int Compare(T x, T y)
		{
			return func.Invoke(x, y);
		}
	}
}
