/*
 * Encrypts strings and decrypts byte arrays with RSA and PKCS#1 padding, using a public key read
 * from a Unity text resource. Both public methods call GenerateRSA on first use, which fills all
 * three static fields together. Any exception is logged and the method returns null.
 */
using System;
using System.Text;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Utilities.Encoders;

public static class RSACryptoHelper {
	private static AsymmetricKeyParameter _publicKey;
	private static Pkcs1Encoding _cipherToEncrypt;
	private static Pkcs1Encoding _cipherToDecrypt;

	public static byte[] Encrypt(string input){
		if(input == null){
			return null;
		}

		byte[] retval = null;
		try{
			if(_cipherToEncrypt == null){
				GenerateRSA();
			}

			byte[] bytesData = System.Text.Encoding.UTF8.GetBytes(input);
			// PKCS#1 v1.5 padding limits input to the key size in bytes minus 11, so longer UTF-8
			// input throws and yields null.
			byte[] encryptedData = _cipherToEncrypt.ProcessBlock(bytesData, 0, bytesData.Length);

			retval = encryptedData;
		}
		catch(Exception e){
			Utility.Log(e);
		}

		return retval;
	}

	public static byte[] Decrypt(byte[] input){
		if(input == null){
			return null;
		}
		byte[] retval = null;
		try{
			if(_cipherToDecrypt == null){
				GenerateRSA();
			}
			// This cipher is initialised with the public key for decryption, so it recovers data
			// encrypted with the matching private key.
			byte[] decryptedData = _cipherToDecrypt.ProcessBlock(input, 0, input.Length);

			retval = decryptedData;
		}
		catch(Exception e){
			Utility.Log(e);
		}

		return retval;
	}

	private static void GenerateRSA(){
		UnityEngine.TextAsset publicKeyText = UnityEngine.Resources.Load("packet_key_public", typeof(UnityEngine.TextAsset)) as UnityEngine.TextAsset;

		// The resource text is Base64 of an encoded public key. A missing resource throws here,
		// and the caller then returns null.
		_publicKey = PublicKeyFactory.CreateKey(Base64.Decode(publicKeyText.text));

		_cipherToEncrypt = new Pkcs1Encoding(new RsaEngine());
		_cipherToEncrypt.Init(true, _publicKey);

		_cipherToDecrypt = new Pkcs1Encoding(new RsaEngine());
		_cipherToDecrypt.Init(false, _publicKey);
	}
}
