using UnityEngine;

/// <summary>
/// A shop button's prices: in USD at the store, in PLN by SMS.
/// </summary>
public class SmsInAppData : MonoBehaviour
{
	public string priceUSDText;
	public string pricePLNText;
}
