/*
 * Shows one currency's icon and quantity text; assigning Type also loads the icon from Resources
 * at Textures/Resources/ plus the type's name plus " Icon".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Solitaire
{
    public class CurrencyPanel : MonoBehaviour
    {
        #region Variables

        [SerializeField] private CurrencyTypes type;

        [Space]
        [SerializeField] private Image currencyIconImage;
        [SerializeField] private TMP_Text quantityText;

        public CurrencyTypes Type
        {
            get => type;
            set
            {
                type = value;
                // Only this setter loads the icon; setting the serialized field alone does not. A
                // missing asset leaves the sprite null.
                CurrencyIconImage.sprite = Resources.Load<Sprite>("Textures/Resources/" + value + " Icon");
            }
        }
        public Image CurrencyIconImage { get => currencyIconImage; set => currencyIconImage = value; }
        public TMP_Text QuantityText { get => quantityText; set => quantityText = value; }

        #endregion

        #region Methods

        public void SetQuantityText(string value)
        {
            QuantityText.text = value;
        }

        #endregion
    }
}
