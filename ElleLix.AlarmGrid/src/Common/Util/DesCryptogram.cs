using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using ElleLix.AlarmGrid.Common.Log;

namespace ElleLix.AlarmGrid.Common.Util
{
    /// <summary>
    /// DES encryption of the database user and password the grid saves with its layout. The
    /// cipher text is written as hex digits; the plain text can be handed over as text (UTF-8) or
    /// as a "binary" string of 8 '0'/'1' digits per byte.
    /// </summary>
    public static class DesCryptogram
    {
        /// <summary>
        /// The key of the saved user and password (its first 8 bytes are the DES key and IV).
        /// </summary>
        public const string DesKeyValue = "AlmGr1d!";

        /// <summary>
        /// Encrypts text (a binary string when isBinary is true) and returns the cipher text as
        /// hex digits.
        /// </summary>
        public static string Encryption(string text, string key, bool isBinary)
        {
            byte[] plain = isBinary ? FromBinary(text) : Encoding.UTF8.GetBytes(text ?? "");
            using (DES des = CreateDes(key))
            using (ICryptoTransform encryptor = des.CreateEncryptor())
            {
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                StringBuilder hex = new StringBuilder(cipher.Length * 2);
                foreach (byte b in cipher)
                    hex.Append(b.ToString("X2", CultureInfo.InvariantCulture));
                return hex.ToString();
            }
        }

        /// <summary>
        /// Decrypts hex cipher text made by Encryption and returns the plain text, as a binary
        /// string when asBinary is true. Empty or damaged cipher text gives "" (logged).
        /// </summary>
        public static string Decryption(string hexText, string key, bool asBinary)
        {
            if (string.IsNullOrEmpty(hexText))
                return "";
            try
            {
                byte[] cipher = FromHex(hexText);
                if (cipher.Length % 8 != 0)
                    throw new FormatException("DES cipher text is made of 8-byte blocks.");
                using (DES des = CreateDes(key))
                using (ICryptoTransform decryptor = des.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
                    if (!asBinary)
                        return Encoding.UTF8.GetString(plain);
                    StringBuilder binary = new StringBuilder(plain.Length * 8);
                    foreach (byte b in plain)
                        binary.Append(Convert.ToString(b, 2).PadLeft(8, '0'));
                    return binary.ToString();
                }
            }
            catch (System.Exception ex) when (ex is FormatException || ex is CryptographicException)
            {
                Logger.GetLog().Warn("A saved value could not be decrypted: " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// The UTF-8 text of a binary string (8 '0'/'1' digits per byte).
        /// </summary>
        public static string FromBinaryToText(string binary)
        {
            return Encoding.UTF8.GetString(FromBinary(binary));
        }

        /// <summary>
        /// The UTF-8 text of a string of hex digits (2 per byte).
        /// </summary>
        public static string FromHexToText(string hex)
        {
            return Encoding.UTF8.GetString(FromHex(hex));
        }

        private static DES CreateDes(string key)
        {
            byte[] keyBytes = new byte[8];
            byte[] given = Encoding.UTF8.GetBytes(key ?? "");
            Array.Copy(given, keyBytes, Math.Min(given.Length, keyBytes.Length));
            DES des = DES.Create();
            des.Key = keyBytes;
            des.IV = keyBytes;
            return des;
        }

        private static byte[] FromBinary(string binary)
        {
            binary = binary ?? "";
            if (binary.Length % 8 != 0)
                throw new FormatException("A binary string has 8 digits per byte.");
            byte[] bytes = new byte[binary.Length / 8];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(binary.Substring(i * 8, 8), 2);
            return bytes;
        }

        private static byte[] FromHex(string hex)
        {
            hex = (hex ?? "").Trim();
            if (hex.Length % 2 != 0)
                throw new FormatException("A hex string has 2 digits per byte.");
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return bytes;
        }
    }
}
