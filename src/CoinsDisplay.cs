/*
 * Shows the current coin count in a UI Text, set once at start and then rewritten on each
 * coins-change event.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsDisplay : MonoBehaviour
{
    Text text;

    void Start()
    {
        // A Text component must be on this same GameObject, or the text writes below fail.
        text = GetComponent<Text>();

        CurrencyManager.Instance.OnCoinsChange += HandleCoinsChange;
        text.text = CurrencyManager.Instance.coinsValue.ToString();
    }

    void HandleCoinsChange(int coinsValue)
    {
         text.text = coinsValue.ToString();
    }
}
