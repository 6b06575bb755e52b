/*
 * JSON layout of a hex drawing. Each position holds q and r offsets that HexColorManager adds to a
 * wave centre, plus a height and a colour. Positions are matched in list order, and timing and
 * height values come with the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HexagonsDrawing
{
	[Serializable]
	public struct Position
	{
		[SerializeField]
		private int q;

		[SerializeField]
		private int r;

		[SerializeField]
		private float h;

		[SerializeField]
		private Color c;

		public int Q => q;

		public int R => r;

		public float Height => h;

		public Color Color => c;
	}
	
	[SerializeField]
	private float actionDuration;

	[SerializeField]
	private float movingDuration;

	[SerializeField]
	private float height;

	[SerializeField]
	private List<Position> positions;

	public List<Position> Positions => positions;

	public float ActionDuration => actionDuration;

	public float MovingDuration => movingDuration;

	public float Height => height;
}
