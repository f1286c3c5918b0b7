// Replacement of UnityHTTP's Response: the status and body of a reply; DecryptText reads the game's encrypted form.
using System;
using System.Text;

namespace HTTP
{
	public class Response
	{
		public int status;
		public byte[] bytes;
		private readonly string key;

		public Response(int status, byte[] bytes, string key)
		{
			this.status = status;
			this.bytes = bytes;
			this.key = key;
		}

		public string Text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		/// <summary>
		/// The body as the game server sends it (the reverse of the request body, as the
		/// certificate path of cNetworkManager reads it): UTF8(Inflate(AES_decryptAutoKey(text))).
		/// Null when it is not in that form; the plain text when the request had no key.
		/// </summary>
		public string DecryptText
		{
			get
			{
				if (key == null)
					return Text;
				try
				{
					return Encoding.UTF8.GetString(NetUtil.DecompressSharpZipLib(Crypto.AES_decryptAutoKey(Text)));
				}
				catch (Exception)
				{
					return null;
				}
			}
		}
	}
}
