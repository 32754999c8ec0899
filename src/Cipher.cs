/*
 * Turns strings into hex text of AES ciphertext and back, and encrypts or decrypts whole files
 * with DES. EncryptAes and DecryptAes both get their key and IV from DeriveKeyAndIv, so one
 * password always gives the same key and IV and DecryptAes can reverse EncryptAes. The Escape and
 * Unescape pairs wrap those two with stored passwords. ApplyReplacements swaps text through a
 * table in either direction. RunSample runs a string round trip and then a file round trip. Both
 * AES methods return an empty string on empty input or on any exception.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

    sealed class Cipher
    {
        public static void RunSample()
        {
            // The decrypted result is discarded, so this line only exercises the encrypt and
            // decrypt path with one password.
            DecryptAes(EncryptAes(StringDecoder.Decode(1912896057), StringDecoder.Decode(1912896075)), StringDecoder.Decode(1912896075));
            EncryptFile(StringDecoder.Decode(1912892535), StringDecoder.Decode(1912896090), StringDecoder.Decode(1912896075));
            Console.WriteLine(StringDecoder.Decode(1912896101));

            // This reads the path that EncryptFile wrote above, with the same keyword, so the DES
            // round trip can be checked.
            DecryptFile(StringDecoder.Decode(1912896090), StringDecoder.Decode(1912895874), StringDecoder.Decode(1912896075));
            Console.WriteLine(StringDecoder.Decode(1912895917));
        }

        /// <summary>
        /// With mode 0 each source is replaced by its target, and any other mode replaces targets
        /// with sources. Pairs run in index order, so each pass works on the text left by the
        /// earlier ones.
        /// </summary>
        public static string ApplyReplacements(string text, int mode)
        {
            int i;
            string[] sources = new string[50];
            string[] targets = new string[50];
            
sources[0] = StringDecoder.Decode(1912895946);
sources[1] = StringDecoder.Decode(1912895939);
sources[2] = StringDecoder.Decode(1912895960);
sources[3] = StringDecoder.Decode(1912895953);
sources[4] = StringDecoder.Decode(1912895974);
sources[5] = StringDecoder.Decode(1912895999);
sources[6] = StringDecoder.Decode(1912895988);
sources[7] = StringDecoder.Decode(1912895757);
sources[8] = StringDecoder.Decode(1912895746);
sources[9] = StringDecoder.Decode(1912895771);
sources[10] = StringDecoder.Decode(1912895760);
sources[11] = StringDecoder.Decode(1912895785);
sources[12] = StringDecoder.Decode(1912895806);
sources[13] = StringDecoder.Decode(1912895799);
sources[14] = StringDecoder.Decode(1912895820);
sources[15] = StringDecoder.Decode(1912895813);
sources[15] = StringDecoder.Decode(1912895813);
sources[15] = StringDecoder.Decode(1912895813);
sources[15] = StringDecoder.Decode(1912895813);
sources[15] = StringDecoder.Decode(1912895813);
sources[15] = StringDecoder.Decode(1912895813);
sources[15] = StringDecoder.Decode(1912895813);
sources[15] = StringDecoder.Decode(1912895813);
sources[15] = StringDecoder.Decode(1912895813);

targets[0] = StringDecoder.Decode(1912893573);
targets[1] = StringDecoder.Decode(1912893597);
targets[2] = StringDecoder.Decode(1912893589);
targets[3] = StringDecoder.Decode(1912893613);
targets[4] = StringDecoder.Decode(1912893605);
targets[5] = StringDecoder.Decode(1912893629);
targets[6] = StringDecoder.Decode(1912893621);
targets[7] = StringDecoder.Decode(1912893645);
targets[8] = StringDecoder.Decode(1912893637);
targets[9] = StringDecoder.Decode(1912893661);
targets[10] = StringDecoder.Decode(1912893653);
targets[11] = StringDecoder.Decode(1912893677);
targets[12] = StringDecoder.Decode(1912893669);
targets[13] = StringDecoder.Decode(1912893693);
targets[14] = StringDecoder.Decode(1912893685);
targets[15] = StringDecoder.Decode(1912893453);
targets[16] = StringDecoder.Decode(1912893445);
targets[17] = StringDecoder.Decode(1912893469);
targets[18] = StringDecoder.Decode(1912893461);
targets[19] = StringDecoder.Decode(1912893485);
targets[20] = StringDecoder.Decode(1912893477);
targets[21] = StringDecoder.Decode(1912893501);
targets[22] = StringDecoder.Decode(1912893493);
targets[23] = StringDecoder.Decode(1912893517);
targets[24] = StringDecoder.Decode(1912893509);
targets[25] = StringDecoder.Decode(1912893533); 

			for (i = 0; i < sources.Length; i++)
			{
				// Only indexes 0 to 15 have both a source and a target assigned. Later slots of
				// the 50 have a null on at least one side and are skipped.
				if (sources[i] == null || targets[i] == null) { continue; }
				if( mode == 0 ){
					text = text.Replace( sources[i],targets[i] );
				}else{
					text = text.Replace( targets[i],sources[i] );
				}
			}
			return text;
		}
		/// <summary>
		/// Escape and Unescape share one stored password, so Unescape reverses Escape. EscapeAlt
		/// and UnescapeAlt pair the same way with a second password.
		/// </summary>
		public static string Escape(string text)
		{
			return EncryptAes(text, StringDecoder.Decode(1912895834));
		}
		
		public static string Unescape(string text)
		{
			return DecryptAes(text, StringDecoder.Decode(1912895834));
		}
		/// <summary>
		/// This uses the same password as Unescape, so it returns the same result for the same
		/// input.
		/// </summary>
		public static string UnescapeDefault(string text)
		{
			return DecryptAes(text, StringDecoder.Decode(1912895834));
		}
		public static string EscapeAlt(string text)
		{
			return EncryptAes(text, StringDecoder.Decode(1912895843));
		}
		public static string UnescapeAlt(string text)
		{
			return DecryptAes(text, StringDecoder.Decode(1912895843));
		}

		public static string EncryptAes(string text, string password)
		{
			RijndaelManaged aes = null;

            string hex;
            int i;
            string result = string.Empty;
            // Empty input returns an empty string before any cipher object is made.
            if (Converter.SafeLength(text) == 0)
            {
                return string.Empty;
            }

            byte[] plainBytes, cipherBytes;
            string ret;
            try
            {
                aes = new RijndaelManaged();
                byte[] key, iv;
                // RijndaelManaged sizes are in bits and default to a 256-bit key and a 128-bit
                // block. The derivation therefore asks for 32 key bytes and 16 IV bytes.
                DeriveKeyAndIv(password, aes.KeySize, out key, aes.BlockSize, out iv);
                aes.Key = key;
                aes.IV = iv;
                plainBytes = Encoding.UTF8.GetBytes(text);
                ICryptoTransform encryptor = aes.CreateEncryptor();
                // TransformFinalBlock applies the default PKCS7 padding, so the output is a whole
                // number of 16-byte blocks. For example, 5 UTF-8 bytes give 16 cipher bytes, which
                // become 32 hex characters.
                cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                encryptor.Dispose();
                hex = StringDecoder.Decode(1912891848);
                for (i = 0; i < cipherBytes.Length; i++)
                {
                    // Convert.ToString(byte, 16) writes values below 0x10 as one character, so
                    // those get a prefix below. DecryptAes reads the text back two characters per
                    // byte.
                    hex = Convert.ToString(cipherBytes[i], 16);
                    if (hex.Length < 2)
                    {
                        hex = StringDecoder.Decode(1912891848) + hex;
                    }
                    result += hex;
                }
                ret = result;
            }
            catch
            {
                ret = string.Empty;
            }

            return ret;
		}

		
		
		/// <summary>
		/// デコード
		/// </summary>
		/// <param name="text"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		public static string DecryptAes(string text, string password)
		{
			// Empty input short-circuits to an empty string, the same as the encrypt side.
			if(Converter.SafeLength(text) == 0){return string.Empty;}
            int i;
            RijndaelManaged aes;
            byte[] cipherBytes;
            string result;
            try
            {
                aes = new RijndaelManaged();
                byte[] plainBytes, key, iv;
                DeriveKeyAndIv(password, aes.KeySize, out key, aes.BlockSize, out iv);
                aes.Key = key;
                aes.IV = iv;
                // The integer division drops an odd trailing character. For example, 33 characters
                // give 16 bytes.
                cipherBytes = new byte[text.Length / 2];
                for (i = 0; i < text.Length / 2; i++)
                {
                    // A pair that is not valid hex throws here and the catch returns an empty
                    // string.
                    cipherBytes[i] = (byte)Convert.ToInt32(text.Substring(i * 2, 2), 16);
                }
                ICryptoTransform decryptor = aes.CreateDecryptor();
                // A wrong password or cut-off data usually fails the padding check and throws,
                // which also yields an empty string.
                plainBytes = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
                decryptor.Dispose();
                result = Encoding.UTF8.GetString(plainBytes);
            }catch
            {
                result = string.Empty;
            }
            return result;
		}
		
		
		/// <summary>
		/// パスワードからキーとIVを作る
		/// </summary>
		/// <param name="password"></param>
		/// <param name="keySize"></param>
		/// <param name="key"></param>
		/// <param name="iv"></param>
		private static void DeriveKeyAndIv(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
		{
			// The salt is the same on every call, so the key and IV depend only on the password.
			// The key bytes are taken from the stream before the IV bytes, and swapping the two
			// calls would change both values.
			byte[] salt = System.Text.Encoding.UTF8.GetBytes(StringDecoder.Decode(1912895630));
			Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt);
			deriveBytes.IterationCount = 1000;
			key = deriveBytes.GetBytes(keySize / 8);
			iv = deriveBytes.GetBytes(blockSize / 8);
		}
		
		
		
		
		#region DES Encode Decode

		//暗号化
		//第一引数に暗号化したいファイルのフルパス
		//第二引数に暗号化ファイルの書き出し先のフルパス
		//第三引数に任意の確認キーワード
		
		private static void EncryptFile(string sourcePath, string destPath, string keyword)
		{
			// The whole source file is read into one buffer. The DES key and IV are both the ASCII
			// bytes of the keyword, and DES needs 8 bytes for each, so the keyword must be 8 ASCII
			// characters or the Key setter throws.
			FileStream input = new FileStream(sourcePath, FileMode.Open, FileAccess.Read );
			FileStream output = new FileStream( destPath, FileMode.Create, FileAccess.Write );
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			des.Key = Encoding.ASCII.GetBytes(keyword);
			des.IV = Encoding.ASCII.GetBytes(keyword);
			ICryptoTransform encryptor = des.CreateEncryptor();
			CryptoStream cryptoStream = new CryptoStream( output , encryptor, CryptoStreamMode.Write );
			byte[] buffer = new byte[ input.Length ];
			input.Read(buffer, 0, buffer.Length );
			cryptoStream.Write(buffer, 0 ,buffer.Length );
			// Closing the CryptoStream first writes the final padded block to the output file.
			cryptoStream.Close();
			input.Close();
			output.Close();

		}

		//復号化
		//第一引数に復号化したいファイルのフルパス
		//第二引数に復号化ファイルの書き出し先のフルパス
		//第三引数は暗号化の時に指定したキーワード
		
		private static void DecryptFile(string  sourcePath, string destPath, string keyword)
		{
			// The key and IV are built exactly as in EncryptFile, so the same keyword is needed to
			// read that file back.
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			des.Key = Encoding.ASCII.GetBytes(keyword);
			des.IV = Encoding.ASCII.GetBytes(keyword);
			FileStream input = new FileStream( sourcePath, FileMode.Open, FileAccess.Read );
			ICryptoTransform decryptor = des.CreateDecryptor();
			CryptoStream cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read);
			StreamWriter writer = new StreamWriter(destPath);
			// The decrypted bytes are decoded as text by StreamReader and written again by
			// StreamWriter, which both default to UTF-8.
			writer.Write(new StreamReader(cryptoStream).ReadToEnd());
			writer.Flush();
			writer.Close();
			cryptoStream.Close();

		}

		#endregion
	
	}
