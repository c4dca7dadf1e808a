namespace RenveTor
{
	public static class Util
	{
		/// <summary>
		/// Bit 0 is the lowest bit of b.
		/// </summary>
		public static bool IsBitSet (byte b, int pos)
		{
			return (b & (1 << pos)) != 0;
		}
	}
}
