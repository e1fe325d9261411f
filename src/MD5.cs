using System;
using System.Text;

namespace DorreLix
{
	/// <summary>
	/// The class name shadows System.Security.Cryptography.MD5, so the framework type is fully
	/// qualified below.
	/// </summary>
	public class MD5
	{
		// lowercase hex MD5 of the UTF-8 text
		public static string GetMd5String(string text)
		{
			return Convert.ToHexStringLower(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text)));
		}
	}
}
