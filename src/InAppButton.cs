/*
 * Shows one shop product's price from the SmsInAppData on the same GameObject: the USD text with a
 * dollar sign, or in SMS mode the PLN text.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppButton : MonoBehaviour
{
    private SmsInAppData smsInAppData;
    public Text priceText;

    public void Awake()
    {
        smsInAppData = gameObject.GetComponent<SmsInAppData>();
    }

    public void ChangePrice(bool showSMSPrice)
    {
        if (!showSMSPrice)
        {
            priceText.text = smsInAppData.priceUSDText + "$";
        }
        else
        {
            priceText.text = smsInAppData.pricePLNText + "PLN";
        }
    }

    public SmsInAppData GetSMSData()
    {
        return smsInAppData;
    }
}
