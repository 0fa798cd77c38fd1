/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the digest as 32 lowercase hex characters.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class Cryptography
{
	#region Public Functions
	public static string Crypt(string to_crypt){
		//Criptografa a senha
		UTF8Encoding encoder = new UTF8Encoding();
		byte[] temp = encoder.GetBytes(to_crypt);
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashedBytes = md5.ComputeHash(temp);
		
		string password = "";
		for(int i=0; i<hashedBytes.Length; i++){
			// Each byte becomes two digits, so 0x0A gives "a", which is padded to "0a".
			password += Convert.ToString(hashedBytes[i], 16).PadLeft(2, '0');
		}
		
		return password.PadLeft(32, '0');
	}
	#endregion
}
