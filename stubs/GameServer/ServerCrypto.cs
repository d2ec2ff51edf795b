// Game server stand-in (the game's server is not rebuilt): the server's half of the packet crypto.
// The client holds the public key (Resources/packet_key_public.txt) and RSACryptoHelper decrypts with
// it what the server encrypts with the private key (the session key, server times) and encrypts what
// the server decrypts (client times). packet_key_private.txt is a test key made for the stand-in.
// ID and password come AES-encrypted with the session key (Utility.AESEncryptWithServer).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;

public class ServerCrypto
{
    private readonly AsymmetricKeyParameter _privateKey;
    private readonly RandomNumberGenerator _random = RandomNumberGenerator.Create();

    public ServerCrypto(string keyFile)
    {
        StringBuilder base64 = new StringBuilder();
        foreach (string line in File.ReadAllLines(keyFile))
        {
            if (!line.StartsWith("#"))
            {
                base64.Append(line.Trim());
            }
        }
        _privateKey = PrivateKeyFactory.CreateKey(Convert.FromBase64String(base64.ToString()));
    }

    public byte[] NewSessionKey()
    {
        byte[] key = new byte[32];
        lock (_random)
        {
            _random.GetBytes(key);
        }
        return key;
    }

    // What RSACryptoHelper.Decrypt (public key) reads back.
    public byte[] EncryptPrivate(byte[] data)
    {
        Pkcs1Encoding cipher = new Pkcs1Encoding(new RsaEngine());
        cipher.Init(true, _privateKey);
        return cipher.ProcessBlock(data, 0, data.Length);
    }

    // What RSACryptoHelper.Encrypt (public key) wrote.
    public byte[] DecryptPrivate(byte[] data)
    {
        Pkcs1Encoding cipher = new Pkcs1Encoding(new RsaEngine());
        cipher.Init(false, _privateKey);
        return cipher.ProcessBlock(data, 0, data.Length);
    }

    // The reverse of Utility.AESEncryptWithServer: AES-CBC, PKCS7, IV = the key's first 16 bytes, Base64.
    // Empty for an empty text; null when the text is not what that method makes with this key.
    public static string AESDecryptWithSession(string base64, byte[] sessionKey)
    {
        if (string.IsNullOrEmpty(base64))
        {
            return string.Empty;
        }
        if (sessionKey == null)
        {
            return null;
        }
        try
        {
            using (Aes aes = Aes.Create())
            {
                byte[] iv = new byte[16];
                Array.Copy(sessionKey, iv, Math.Min(16, sessionKey.Length));
                aes.Key = sessionKey;
                aes.IV = iv;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                byte[] cipher = Convert.FromBase64String(base64);
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
                }
            }
        }
        catch (Exception)
        {
            return null;
        }
    }
}
