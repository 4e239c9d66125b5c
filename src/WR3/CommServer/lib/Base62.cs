namespace WR3.CommServer.lib
{
	/// <summary>
	/// Base-62 numbers, digits 0-9, A-Z, a-z.
	/// </summary>
	public static class Base62
	{
		private const string DIGITS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";

		public static long FromBase62(string value_p)
		{
			long result = 0;
			for (int i = 0; i < value_p.Length; i++)
			{
				int digit = DIGITS.IndexOf(value_p[i]);
				if (digit < 0)
					throw new System.FormatException("Not a base-62 digit: " + value_p[i]);
				result = result * 62 + digit;
			}
			return result;
		}
	}
}
