namespace Norvitia
{
	/// <summary>
	/// The save file's encoding: each character XORed with the key, so the same call undoes it.
	/// </summary>
	public static class kEncryption
	{
		public static string Encrypt(string text, char key)
		{
			char[] chars = text.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
				chars[i] ^= key;
			return new string(chars);
		}

		public static string Decrypt(string text, char key)
		{
			return Encrypt(text, key);
		}
	}
}
