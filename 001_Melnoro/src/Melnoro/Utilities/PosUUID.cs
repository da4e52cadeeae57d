/*
 * Builds repeatable Guids from names by MD5 hashing, and converts Guids to and from 16-byte arrays
 * and compact lowercase hex strings, with Guid.Empty and null marking no value.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Reflection;

namespace Melnoro.Utilities
{
	public abstract class PosUUID
	{
		protected PosUUID()
		{
		}

		/// <summary>
		/// The same type and member always give the same Guid, since only the full type name and
		/// member name are hashed.
		/// </summary>
		public static Guid UuidForMember(Type type, MemberInfo member)
		{
			return UuidFromString(type.FullName + "." + member.Name);
		}

		public static Guid UuidFromString(string name)
		{
			MD5CryptoServiceProvider md5CryptoServiceProvider = new MD5CryptoServiceProvider();
			byte[] bytes = Encoding.UTF8.GetBytes(name);
			bytes = md5CryptoServiceProvider.ComputeHash(bytes);
			// Sets the high nibble of byte 7 to 3; in Guid's byte layout that is the version
			// nibble, marking a name-based MD5 id.
			bytes[7] &= 15;
			bytes[7] |= 48;
			return new Guid(bytes);
		}

		public static Guid UuidFromBytes(byte[] data)
		{
			// Null or any length other than 16 gives Guid.Empty instead of throwing.
			if (data == null || data.Length != 16)
			{
				return Guid.Empty;
			}
			return new Guid(data);
		}

		public static byte[] UuidToBytes(Guid uuid)
		{
			if (uuid != Guid.Empty)
			{
				return (byte[])uuid.ToByteArray().Clone();
			}
			else
			{
				return null;
			}
		}

		public static string UuidToString(Guid uuid)
		{
			string text = uuid.ToString();
			text = text.ToLower();
			// The 36-character hyphenated form becomes 32 lowercase hex digits.
			text = text.Replace("-", string.Empty);
			return text;
		}
	}
}
