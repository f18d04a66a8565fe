// Stand-in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security). The tangles hold no keys and
// nothing is decoded: the validator accepts exactly the receipts the stand-in store issued for its app id.
using System;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

    public sealed class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string transactionID { get; internal set; }
        public GooglePurchaseState purchaseState { get; internal set; }
        public string purchaseToken { get; internal set; }
    }

    public sealed class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string productID { get; internal set; }
        public DateTime purchaseDate { get; internal set; }
        public string transactionID { get; internal set; }
        public string originalTransactionIdentifier { get; internal set; }
        public DateTime subscriptionExpirationDate { get; internal set; }
        public DateTime cancellationDate { get; internal set; }
        public int quantity { get; internal set; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public sealed class CrossPlatformValidator
    {
        private readonly string appBundleId;

        /// <summary>
        /// Only the app id is kept; Unity's validator uses the other two arguments to check each
        /// receipt's signature.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { this.appBundleId = appBundleId; }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                using (var doc = JsonDocument.Parse(unityIAPReceipt))
                {
                    var root = doc.RootElement;
                    string transaction = root.GetProperty("TransactionID").GetString();
                    bool known;
                    lock (StoreStandIn.issued) known = StoreStandIn.issued.Contains(transaction);
                    if (root.GetProperty("Store").GetString() != "GooglePlay" || !known) throw new IAPSecurityException("Receipt not issued by the store");
                    if (root.GetProperty("AppId").GetString() != appBundleId) throw new IAPSecurityException("Receipt issued for another app");
                    // Each receipt comes back Purchased, with the transaction id as its token, so
                    // a refunded or cancelled state never appears.
                    return new IPurchaseReceipt[]
                    {
                        new GooglePlayReceipt
                        {
                            productID = root.GetProperty("ProductID").GetString(),
                            purchaseDate = root.GetProperty("PurchaseDate").GetDateTime(),
                            transactionID = transaction,
                            purchaseState = GooglePurchaseState.Purchased,
                            purchaseToken = transaction
                        }
                    };
                }
            }
            catch (Exception e) when (!(e is IAPSecurityException))
            {
                throw new IAPSecurityException("Invalid receipt: " + e.Message);
            }
        }
    }
}
