/*
 * JSON layout of a hex field: a list of positions, each with integer q, r and e values, read
 * through matching properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HexagonsField
{
	[Serializable]
	public struct Position
	{
		[SerializeField]
		private int q;

		[SerializeField]
		private int r;

		[SerializeField]
		private int e;

		public int Q => q;

		public int R => r;

		public int E => e;
	}
	
	[SerializeField]
	private List<Position> positions;

	public List<Position> Positions => positions;
}
