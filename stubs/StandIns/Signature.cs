// Stand-in for the signing token's library (a device that is not here). A signature is the
// serial number, a colon and the Base64 SHA-256 of the serial number and the content, so it can be
// checked again without the device. It is not the device's signature.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    public static class VerifySignature
    {
        public const string Success = "Success";

        /// <summary>Signs content with the token of the given serial number.</summary>
        public static string SignFile(string content, string serialNo, ref string signature)
        {
            signature = string.Empty;
            if (string.IsNullOrEmpty(serialNo))
                return "No serial number of a signing token was given.";
            if (string.IsNullOrEmpty(content))
                return "There is no content to sign.";
            signature = Compute(content, serialNo);
            return Success;
        }

        /// <summary>Checks that the signature file holds the signature of the file's text.</summary>
        public static string VerifySign(string filePath, string signatureFilePath, bool isFile, string content)
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(signatureFilePath))
                return "No file or signature file was given.";
            if (!File.Exists(filePath) || !File.Exists(signatureFilePath))
                return "The file or its signature file does not exist.";
            string signature = File.ReadAllText(signatureFilePath);
            int colon = signature.IndexOf(':');
            if (colon <= 0)
                return "The signature file holds no signature.";
            string expected = Compute(File.ReadAllText(filePath), signature.Substring(0, colon));
            return signature == expected ? Success : "The signature does not match the file.";
        }

        internal static string Compute(string content, string serialNo)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(serialNo + "\n" + content));
                return serialNo + ":" + Convert.ToBase64String(hash);
            }
        }
    }

    public static class SignatureGenerator
    {
        /// <summary>Signs the text of a file the same way as VerifySignature.SignFile.</summary>
        public static string GetServiceProviderDG(string filePath, string serialNo, ref string signature)
        {
            return VerifySignature.SignFile(File.ReadAllText(filePath), serialNo, ref signature);
        }
    }
}
