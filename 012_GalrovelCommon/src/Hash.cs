using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Galrovel.Common;

namespace Galrovel.Common
{
	/// <summary>
	/// Provides hashing utilities
	/// </summary>
	public class Hash
	{
		/// <summary>
		/// Compute hash value of specified <paramref name="plainText" />
		/// </summary>
		/// <param name="plainText">Data for compute hash value</param>
		/// <param name="algorithm">Selected algorithm for hashing</param>
		/// <param name="saltBytes">Specific salt bytes</param>
		/// <returns>Hashed value</returns>
		public static string ComputeHash(string plainText, HashAlgorithmMethod algorithm, byte[] saltBytes)
		{
			var algorithmString = algorithm.ToString();

			// If salt is not specified, generate it on the fly.
			if (saltBytes == null)
			{
				// Define min and max salt sizes.
				const int minSaltSize = 4;
				const int maxSaltSize = 8;

				// Initialize a random number generator.
				var rngCsp = new RNGCryptoServiceProvider();

				// Generate a random number for the size of the salt.
				var sizeBytes = new byte[1];
				rngCsp.GetBytes(sizeBytes);
				var saltSize = minSaltSize + sizeBytes[0] % (maxSaltSize - minSaltSize);

				// Allocate a byte array, which will hold the salt.
				saltBytes = new byte[saltSize];

				// Fill the salt with cryptographically strong byte values.
				rngCsp.GetNonZeroBytes(saltBytes);
			}

			// Convert plain text into a byte array.
			var plainTextBytes = Encoding.UTF8.GetBytes(plainText);

			// Allocate array, which will hold plain text and salt.
			var plainTextWithSaltBytes = new byte[plainTextBytes.Length + saltBytes.Length];

			// Copy plain text bytes into resulting array.
			var i = 0;
			for (; i < plainTextBytes.Length; i++)
				plainTextWithSaltBytes[i] = plainTextBytes[i];

			// Append salt bytes to the resulting array.
			for (i = 0; i < saltBytes.Length; i++)
				plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];

			// Because we support multiple hashing algorithms, we must define
			// hash object as a common (abstract) base class. We will specify the
			// actual hashing algorithm class later during object creation.
			HashAlgorithm hash;

			// Initialize appropriate hashing algorithm class.
			switch ((algorithmString ?? "").ToUpper())
			{
				case "SHA1":
					hash = new SHA1Managed();
					break;

				case "SHA256":
					hash = new SHA256Managed();
					break;

				case "SHA384":
					hash = new SHA384Managed();
					break;

				case "SHA512":
					hash = new SHA512Managed();
					break;

				default:
					hash = new MD5CryptoServiceProvider();
					break;
			}

			// Compute hash value of our plain text with appended salt.
			var hashBytes = hash.ComputeHash(plainTextWithSaltBytes);

			// Create array which will hold hash and original salt bytes.
			var hashWithSaltBytes = new byte[hashBytes.Length + saltBytes.Length];

			// Copy hash bytes into resulting array.
			i = 0;
			for (; i < hashBytes.Length; i++)
				hashWithSaltBytes[i] = hashBytes[i];

			// Append salt bytes to the result.
			i = 0;
			for (; i < saltBytes.Length; i++)
				hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i];

			// Convert result into a base64-encoded string.
			var hashValue = Convert.ToBase64String(hashWithSaltBytes);

			// Return the result.
			return hashValue;
		}

		/// <summary>
		/// Determine which hash value of <paramref name="plainText" /> is equal to
		/// <paramref name="hashValue" />
		/// </summary>
		/// <param name="plainText">Data for calculating hash value</param>
		/// <param name="algorithm">Hashing method</param>
		/// <param name="hashValue">Current hash value</param>
		/// <returns>Is computed hash equal to hash value parameter?</returns>
		public static bool VerifyHash(string plainText, HashAlgorithmMethod algorithm, string hashValue)
		{
			var algorithmString = algorithm.ToString();

			// Convert base64-encoded hash value into a byte array.
			var hashWithSaltBytes = Convert.FromBase64String(hashValue);
			
			// We must know size of hash (without salt).
			int hashSizeInBits;
			
			// Size of hash is based on the specified algorithm.
			switch ((algorithmString ?? "").ToUpper())
			{
				case "SHA1":
					hashSizeInBits = 160;
					break;

				case "SHA256":
					hashSizeInBits = 256;
					break;

				case "SHA384":
					hashSizeInBits = 384;
					break;

				case "SHA512":
					hashSizeInBits = 512;
					break;

				default: // Must be MD5
					hashSizeInBits = 128;
					break;
			}
			
			// Convert size of hash from bits to bytes.
			var hashSizeInBytes = hashSizeInBits / 8;

			// Make sure that the specified hash value is long enough.
			if (hashWithSaltBytes.Length < hashSizeInBytes)
				return false;

			// Allocate array to hold original salt bytes retrieved from hash.
			var saltBytes = new byte[hashWithSaltBytes.Length - hashSizeInBytes];
			
			// Copy salt from the end of the hash to the new array.
			for (var i = 0; i < saltBytes.Length; i++)
				saltBytes[i] = hashWithSaltBytes[hashSizeInBytes + i];
			
			// Compute a new hash string.
			var expectedHashString = ComputeHash(plainText, algorithm, saltBytes);
			
			// If the computed hash matches the specified hash,
			// the plain text value must be correct.
			return FixedTimeEquals(hashValue, expectedHashString);
		}

		private static bool FixedTimeEquals(string a, string b)
		{
			if (a == null || b == null)
				return a == b;

			var diff = a.Length ^ b.Length;
			for (var i = 0; i < a.Length && i < b.Length; i++)
				diff |= a[i] ^ b[i];

			return diff == 0;
		}
	}

	/// <summary>
	/// This class provides extension methods for hashing and salting
	/// </summary>
	public static class HashExtensions
	{
		/// <summary>
		/// Get hash value of string with specific algorithm
		/// </summary>
		/// <param name="plainText">Current text</param>
		/// <param name="algorithm">Hashing method</param>
		/// <returns>Hashed string</returns>
		public static string ToHash(this string plainText, HashAlgorithmMethod algorithm)
		{
			return plainText.ToHash(algorithm, null);
		}

		/// <summary>
		/// Get hash value of string with specific algorithm
		/// </summary>
		/// <param name="plainText">Current text</param>
		/// <param name="algorithm">Hashing method</param>
		/// <param name="saltBytes">Specific salt bytes</param>
		/// <returns>Hashed string</returns>
		public static string ToHash(this string plainText, HashAlgorithmMethod algorithm, byte[] saltBytes)
		{
			return Hash.ComputeHash(plainText, algorithm, saltBytes);
		}

		/// <summary>
		/// Verify a string by specified hash value
		/// </summary>
		/// <param name="hashValue">Current hash value</param>
		/// <param name="algorithm">Hashing method</param>
		/// <param name="plainText">Text for verifying</param>
		/// <returns></returns>
		public static bool VerifyHash(this string hashValue, HashAlgorithmMethod algorithm, string plainText)
		{
			return Hash.VerifyHash(plainText, algorithm, hashValue);
		}
	}
}
