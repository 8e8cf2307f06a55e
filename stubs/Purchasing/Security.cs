// Stand-in for Unity IAP's UnityEngine.Purchasing.Security receipt validation and its generated tangle keys (the plug-in is not available here).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LitJson;

namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return Encoding.UTF8.GetBytes("stand-in google play key");
        }
    }

    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return Encoding.UTF8.GetBytes("stand-in apple key");
        }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; set; }
        public string transactionID { get; set; }
    }

    /// <summary>
    /// A receipt is JSON {Store, TransactionID, Payload, Signature}: Payload is
    /// "productId|transactionId|appIdentifier" and Signature its HMAC-SHA256 under the Google Play
    /// key, base64. Validate accepts only such a receipt for this app, else throws IAPSecurityException.
    /// </summary>
    public class CrossPlatformValidator
    {
        private byte[] mGoogleKey;
        private string mAppIdentifier;

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            mGoogleKey = googlePublicKey;
            mAppIdentifier = appBundleId ?? "";
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            string payload;
            string signature;
            try
            {
                JsonData json = JsonMapper.ToObject(unityIAPReceipt);
                payload = (string)json["Payload"];
                signature = (string)json["Signature"];
            }
            catch (Exception)
            {
                throw new IAPSecurityException("Receipt is not valid JSON with a payload and signature");
            }
            string[] parts = payload.Split('|');
            if (parts.Length != 3 || signature != Sign(mGoogleKey, payload))
            {
                throw new IAPSecurityException("Receipt signature is not valid");
            }
            if (parts[2] != mAppIdentifier)
            {
                throw new IAPSecurityException("Receipt is for another app");
            }
            return new IPurchaseReceipt[] { new GooglePlayReceipt { productID = parts[0], transactionID = parts[1] } };
        }

        /// <summary>
        /// Makes the receipt the stand-in store hands out for an approved purchase.
        /// </summary>
        internal static string MakeReceipt(string productId, string transactionId, string appIdentifier)
        {
            string payload = productId + "|" + transactionId + "|" + (appIdentifier ?? "");
            Dictionary<string, string> receipt = new Dictionary<string, string>
            {
                { "Store", "GooglePlay" },
                { "TransactionID", transactionId },
                { "Payload", payload },
                { "Signature", Sign(GooglePlayTangle.Data(), payload) },
            };
            return JsonMapper.ToJson(receipt);
        }

        private static string Sign(byte[] key, string payload)
        {
            return Convert.ToBase64String(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(payload)));
        }
    }
}
