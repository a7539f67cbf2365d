using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// Currency.
    /// </summary>
    [System.Serializable]
    public class Currency
    {
        #region Private Memebers
        [SerializeField] private CurrencyTypes type;
        [SerializeField] private int quantity = 0;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        public CurrencyTypes Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Gets or sets the quantity.
        /// </summary>
        /// <value>The quantity.</value>
        public int Quantity
        {
            get { return quantity; }
            set { if (value < 0) { value = 0; } quantity = value; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Currency"/> class.
        /// </summary>
        public Currency()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Currency"/> class.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="quantity">Quantity.</param>
        public Currency(CurrencyTypes type, int quantity)
        {
            Type = type;
            Quantity = quantity;
        }
    }
}
