using System.Security.Cryptography;
using System.Text;

namespace WR3.CommServer.lib
{
	/// <summary>
	/// Message hash: HMAC-SHA1 (20 bytes) keyed with the session's secret key over the message
	/// name followed by the body.
	/// </summary>
	public static class Crypt
	{
		public static byte[] MakeHash(string name_p, byte[] body_p, string key_p)
		{
			byte[] nameBytes = Encoding.UTF8.GetBytes(name_p);
			byte[] data = new byte[nameBytes.Length + body_p.Length];
			nameBytes.CopyTo(data, 0);
			body_p.CopyTo(data, nameBytes.Length);

			using (HMACSHA1 hmac = new HMACSHA1(Encoding.UTF8.GetBytes(key_p ?? string.Empty)))
			{
				return hmac.ComputeHash(data);
			}
		}
	}
}
