// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security) and its generated key classes: no store key is here, so every receipt is refused.
using System;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    // Unity generates these from the game's store keys; none exists here, so they hold nothing.
    public class GooglePlayTangle { public static byte[] Data() => new byte[0]; }
    public class AppleTangle { public static byte[] Data() => new byte[0]; }

    public class CrossPlatformValidator
    {
        readonly byte[] googleKey;
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { googleKey = googlePublicKey; }

        // A receipt's signature can only be checked against the store's key; with none, nothing passes.
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            if (googleKey == null || googleKey.Length == 0)
                throw new IAPSecurityException("Cannot validate a Google Play receipt without a Google Play public key.");
            throw new IAPSecurityException("Receipt signature could not be verified.");
        }
    }
}
