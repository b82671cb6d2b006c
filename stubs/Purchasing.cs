// Stand-in for Unity IAP (UnityEngine.Purchasing); its store is a billing stand-in that never pays.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition { public string id; }
    public class Product
    {
        public ProductDefinition definition;
        public Product(string id) { definition = new ProductDefinition { id = id }; }
    }

    public class IAPButton : MonoBehaviour
    {
        public string productId;
        /// <summary>
        /// Fires only on a direct Invoke here; Unity IAP raises it after a completed purchase.
        /// </summary>
        public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();

        void Awake() { GetComponent<Button>().onClick.AddListener(() => Store.Purchase(productId)); }
    }

    static class Store
    {
        internal static void Purchase(string id) { Debug.Log("Store: purchase of " + id + " not paid (billing stand-in)"); }
    }
}
