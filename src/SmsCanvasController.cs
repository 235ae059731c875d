using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The SMS purchase window: shows the chosen pack's PLN price.
/// </summary>
public class SmsCanvasController : MonoBehaviour
{
	public Text priceText;

	public void UpdateSmsData(SmsInAppData smsInAppData)
	{
		priceText.text = smsInAppData.pricePLNText + "PLN";
	}
}
