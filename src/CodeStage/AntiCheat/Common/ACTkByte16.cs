/*
 * Serializable value type holding sixteen separate public byte fields, b1 to b16, so sixteen bytes
 * travel as one value.
 */
using System;

namespace CodeStage.AntiCheat.Common
{
	[Serializable]
	public struct ACTkByte16
	{
		public byte b1;
		public byte b2;
		public byte b3;
		public byte b4;
		public byte b5;
		public byte b6;
		public byte b7;
		public byte b8;
		public byte b9;
		public byte b10;
		public byte b11;
		public byte b12;
		public byte b13;
		public byte b14;
		public byte b15;
		public byte b16;
	}
}
