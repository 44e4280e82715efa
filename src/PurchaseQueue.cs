/*
 * Holds one Unity IAP Product reference, passed in through the constructor.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseQueue
{
    public Product product;
    public PurchaseQueue(Product product)
    {
        this.product = product;
    }
}
