/*
 * Shows a collection's name as the header text above its items in the shop list.
 */
using UnityEngine;
using TMPro;

public class PanelShop_CollectionUI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text_header;

    public void SetHeader(string header)
    {
        text_header.text = header;
    }
}
