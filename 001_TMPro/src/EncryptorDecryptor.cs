/*
 * Applies XOR with the shared key to each char of a string or each byte of an array, so running
 * the same call twice gives back the input.
 */
using UnityEngine;
using System.Text;
public  static class EncryptorDecryptor
{
    public  static int key=129;//Replace this with any index you want
    public static string EncryptDecrypt(string textToEncrypt)
    {
        StringBuilder inSb = new StringBuilder(textToEncrypt);
        StringBuilder outSb = new StringBuilder(textToEncrypt.Length);
        char c;
        for (int i = 0; i < textToEncrypt.Length; i++)
        {
            c = inSb[i];
            c = (char)(c ^ key);
            outSb.Append(c);
        }
        return outSb.ToString();
    }

    public static byte[] EncryptDecrypt(byte[] arrayToEncrypt)
    {
        // The array is changed in place and that same array is returned. Example: 65 ^ 129 is 192,
        // and 192 ^ 129 is 65 again.
        for(int i = 0; i < arrayToEncrypt.Length; i++)
        {
            arrayToEncrypt[i] = (byte)(arrayToEncrypt[i] ^ key);
        }

        return arrayToEncrypt;
    }
}
