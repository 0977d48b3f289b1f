namespace JalriNor.Collections
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// One-to-one map that looks up both ways: a right value by its left key and a left value by its
	/// right key. Each left and each right value may stand in one pair only; Add throws otherwise.
	/// </summary>
	public class ZBiDictionary<TLeft, TRight> : IEnumerable<KeyValuePair<TLeft, TRight>>
	{
		private readonly Dictionary<TLeft, TRight> _leftToRight = new Dictionary<TLeft, TRight>();

		private readonly Dictionary<TRight, TLeft> _rightToLeft = new Dictionary<TRight, TLeft>();

		public int count
		{
			get { return _leftToRight.Count; }
		}

		public void Add(TLeft left, TRight right)
		{
			if (_leftToRight.ContainsKey(left) || _rightToLeft.ContainsKey(right))
			{
				throw new ArgumentException(string.Format("Pair {0} - {1} repeats a value already mapped", left, right));
			}

			_leftToRight.Add(left, right);
			_rightToLeft.Add(right, left);
		}

		public bool ContainsLeft(TLeft left)
		{
			return _leftToRight.ContainsKey(left);
		}

		public bool ContainsRight(TRight right)
		{
			return _rightToLeft.ContainsKey(right);
		}

		public bool TryGetRight(TLeft left, out TRight right)
		{
			return _leftToRight.TryGetValue(left, out right);
		}

		public bool TryGetLeft(TRight right, out TLeft left)
		{
			return _rightToLeft.TryGetValue(right, out left);
		}

		public void Clear()
		{
			_leftToRight.Clear();
			_rightToLeft.Clear();
		}

		public IEnumerator<KeyValuePair<TLeft, TRight>> GetEnumerator()
		{
			return _leftToRight.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
