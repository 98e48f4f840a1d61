/*
 * Static text helpers. Encrypt and Decrypt turn text into Base64 AES ciphertext and back, using
 * UTF-16 bytes and the same key derivation on both sides. GenerateOTP builds a random
 * six-character code. GetMd5Hash returns a hex MD5 digest of privateKey joined with a score. The
 * cipher pair must stay symmetric in encoding, derivation and call order, or existing ciphertexts
 * stop decrypting.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SimpleJSON;
using UnityEngine;

public static class StringCipher {
    private static string EncryptionKey = "YOUR_ENCRYPTION_KEY";

    // 1. Tạo ra MatchCode có length ký tự
    private static string alphabets = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890";
    /// <summary>
    /// Must not exceed the 62 characters in alphabets, or GenerateOTP's retry loop can never
    /// finish.
    /// </summary>
    static int length = 6;
    private static readonly RandomNumberGenerator rng = RandomNumberGenerator.Create ();

    public static string Encrypt (string clearText) {
        byte[] clearTextBytes = Encoding.Unicode.GetBytes (clearText);
        using (Aes encryptor = Aes.Create ()) {
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes (EncryptionKey, new byte[] {
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00
            });
            // Key and IV come from consecutive GetBytes calls on one derivation, so the IV is the
            // 16 bytes after the 32-byte key. The same text therefore always encrypts to the same
            // Base64 string.
            encryptor.Key = pdb.GetBytes (32);
            encryptor.IV = pdb.GetBytes (16);
            using (MemoryStream ms = new MemoryStream ()) {
                using (CryptoStream cs = new CryptoStream (ms, encryptor.CreateEncryptor (), CryptoStreamMode.Write)) {
                    cs.Write (clearTextBytes, 0, clearTextBytes.Length);
                    cs.Close ();
                }
                clearText = Convert.ToBase64String (ms.ToArray ());
            }
        }
        return clearText;
    }

    public static string Decrypt (string cipherText) {
        // Turns spaces back into '+', since Base64 text loses '+' to spaces when passed through
        // URL form decoding. Invalid Base64 still throws a FormatException.
        cipherText = cipherText.Replace (" ", "+");
        byte[] cipherBytes = Convert.FromBase64String (cipherText);
        using (Aes encryptor = Aes.Create ()) {
            Rfc2898DeriveBytes pdb = new Rfc2898DeriveBytes (EncryptionKey, new byte[] {
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00,
                0x00
            });
            encryptor.Key = pdb.GetBytes (32);
            // Must request the same sizes in the same order as Encrypt.
            encryptor.IV = pdb.GetBytes (16);
            using (MemoryStream ms = new MemoryStream ()) {
                using (CryptoStream cs = new CryptoStream (ms, encryptor.CreateDecryptor (), CryptoStreamMode.Write)) {
                    cs.Write (cipherBytes, 0, cipherBytes.Length);
                    cs.Close ();
                }
                cipherText = Encoding.Unicode.GetString (ms.ToArray ());
            }
        }
        return cipherText;
    }

    public static string GenerateOTP () {
        string otp = string.Empty;
        byte[] buffer = new byte[4];
        for (int i = 0; i < length; i++) {
            string nextChar = string.Empty;
            do {
                rng.GetBytes (buffer);
                // Maps 4 random bytes onto the alphabet by remainder. Example: a value of 100
                // gives 100 % 62 = 38, which is 'm'.
                int charIndex = (int)(BitConverter.ToUInt32 (buffer, 0) % (uint)alphabets.Length);
                nextChar = alphabets.ToCharArray ()[charIndex].ToString ();
            }
            while (otp.IndexOf (nextChar) != -1);
            otp += nextChar;
        }
        return otp;
    }
    //---------------------
    static string privateKey = "YOUR_PRIVATE_KEY";
    public static string GetMd5Hash(int score){
        MD5 md5 = MD5.Create();
        // The score is appended as decimal text. Example: score 150 hashes privateKey followed by
        // "150", giving 16 bytes, or 32 lowercase hex characters.
        byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(privateKey + score));
        StringBuilder sBuilder = new StringBuilder();
        for (int i = 0; i < data.Length; i++){
            sBuilder.Append(data[i].ToString("x2"));
        }
        return sBuilder.ToString();
    }
}
