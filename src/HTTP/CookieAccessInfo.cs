/*
 * Holds the domain, path, secure flag and script-access flag for a cookie, set from explicit
 * values or copied from a Cookie.
 */
namespace HTTP
{
	public class CookieAccessInfo
	{
		public string domain;

		public string path;

		public bool secure;

		/// <summary>
		/// Starts true, so the two- and three-argument constructors leave it true. Only the
		/// four-argument and Cookie constructors can clear it.
		/// </summary>
		public bool scriptAccessible = true;

		public CookieAccessInfo(string domain, string path)
		{
			this.domain = domain;
			this.path = path;
		}

		public CookieAccessInfo(string domain, string path, bool secure)
		{
			this.domain = domain;
			this.path = path;
			this.secure = secure;
		}

		public CookieAccessInfo(string domain, string path, bool secure, bool scriptAccessible)
		{
			this.domain = domain;
			this.path = path;
			this.secure = secure;
			this.scriptAccessible = scriptAccessible;
		}

		public CookieAccessInfo(Cookie cookie)
		{
			this.domain = cookie.domain;
			this.path = cookie.path;
			this.secure = cookie.secure;
			this.scriptAccessible = cookie.scriptAccessible;
		}
	}
}
