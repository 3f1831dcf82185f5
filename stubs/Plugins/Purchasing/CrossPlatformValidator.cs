// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): CrossPlatformValidator
// checks a Google Play receipt's signature against the given RSA public key (SHA1withRSA, key in X.509
// SubjectPublicKeyInfo DER) and its package name against the app's; anything it cannot prove valid
// throws IAPSecurityException.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Purchasing.Security
{
    /// <summary>
    /// Every failure in this stub throws this base type itself; Unity IAP throws subclasses of it
    /// for particular cases, such as a bad signature or a receipt for another app.
    /// </summary>
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public enum GooglePurchaseState
    {
        Purchased = 0,
        Cancelled = 1,
        Refunded = 2
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public string transactionID { get; private set; }
        public string packageName { get; private set; }
        public string purchaseToken { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public GooglePurchaseState purchaseState { get; private set; }

        internal GooglePlayReceipt(string productID, string transactionID, string packageName, string purchaseToken, DateTime purchaseDate, GooglePurchaseState purchaseState)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.packageName = packageName;
            this.purchaseToken = purchaseToken;
            this.purchaseDate = purchaseDate;
            this.purchaseState = purchaseState;
        }
    }

    // App Store receipts are never proven valid here (see Validate), so none is ever made.
    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public string originalTransactionIdentifier { get; private set; }
        public DateTime cancellationDate { get; private set; }
        public int quantity { get; private set; }
    }

    public class CrossPlatformValidator
    {
        private readonly byte[] googlePublicKey;
        private readonly string appBundleId;

        /// <summary>
        /// appleRootCert is ignored here, so no App Store receipt can be checked; Unity IAP uses
        /// that certificate to verify the receipt's Apple signature.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
            this.appBundleId = appBundleId;
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                return ValidateReceipt(unityIAPReceipt);
            }
            catch (IAPSecurityException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new IAPSecurityException("Receipt cannot be read: " + e.Message);
            }
        }

        private IPurchaseReceipt[] ValidateReceipt(string unityIAPReceipt)
        {
            JObject receipt = JObject.Parse(unityIAPReceipt);
            string store = (string)receipt["Store"];
            string payload = (string)receipt["Payload"];
            if (payload == null)
                throw new IAPSecurityException("Receipt has no payload");

            if (store == "GooglePlay")
                return new IPurchaseReceipt[] { ValidateGooglePlay(payload) };
            // Verifying App Store receipts (PKCS#7 signed by Apple) is not done by the stand-in, so they
            // fail closed like any other store.
            throw new IAPSecurityException("Store not supported: " + store);
        }

        private GooglePlayReceipt ValidateGooglePlay(string payload)
        {
            if (googlePublicKey == null || googlePublicKey.Length == 0)
                throw new IAPSecurityException("No Google Play public key");

            JObject google = JObject.Parse(payload);
            string json = (string)google["json"];
            string signature = (string)google["signature"];
            if (string.IsNullOrEmpty(json) || string.IsNullOrEmpty(signature))
                throw new IAPSecurityException("Payload has no purchase data or signature");

            bool verified;
            using (RSA rsa = RSA.Create())
            {
                int read;
                rsa.ImportSubjectPublicKeyInfo(googlePublicKey, out read);
                verified = rsa.VerifyData(Encoding.UTF8.GetBytes(json), Convert.FromBase64String(signature), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            }
            if (!verified)
                throw new IAPSecurityException("Invalid signature");

            JObject data = JObject.Parse(json);
            string package_name = (string)data["packageName"];
            if (package_name == null || (string)data["productId"] == null)
                throw new IAPSecurityException("Purchase data has no package name or product id");
            if (!string.IsNullOrEmpty(appBundleId) && package_name != appBundleId)
                throw new IAPSecurityException("Receipt is for another app: " + package_name);

            long purchase_time = data["purchaseTime"] == null ? 0 : (long)data["purchaseTime"];
            int purchase_state = data["purchaseState"] == null ? 0 : (int)data["purchaseState"];
            return new GooglePlayReceipt(
                (string)data["productId"],
                (string)data["orderId"],
                package_name,
                (string)data["purchaseToken"],
                DateTimeOffset.FromUnixTimeMilliseconds(purchase_time).UtcDateTime,
                (GooglePurchaseState)purchase_state);
        }
    }
}
