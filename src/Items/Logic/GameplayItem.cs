using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    /// <summary>
    /// Gameplay item.
    /// </summary>
    public class GameplayItem : MonoBehaviour
    {
        #region Private Members

        [Space, SerializeField] private InventoryItemData inventoryItemData = null;

        [Space, SerializeField] private Image itemImage;
        [Space, SerializeField] private Animator animator = null;

        [Space, SerializeField] private Vector3 finishPosition = new Vector3();
        [SerializeField] private Vector3 finishRotation = new Vector3();

        [Space, SerializeField] private bool initialized = false;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the item data.
        /// </summary>
        public InventoryItemData InventoryItemData
        {
            get { return inventoryItemData; }
            set { inventoryItemData = value; }
        }       

        /// <summary>
        /// Gets or sets the animator.
        /// </summary>
        public Animator Animator
        {
            get { return animator; }
            set { animator = value; }
        }

        /// <summary>
        /// Gets or sets the item image.
        /// </summary>
        public Image ItemImage
        {
            get { return itemImage; }
            set { itemImage = value; }
        }

        /// <summary>
        /// Gets or sets the finish position.
        /// </summary>
        public Vector3 FinishPosition
        {
            get { return finishPosition; }
            set { finishPosition = value; }
        }

        /// <summary>
        /// Gets or sets the finish rotation.
        /// </summary>
        public Vector3 FinishRotation
        {
            get { return finishRotation; }
            set { finishRotation = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GameplayItem"/> is initialized.
        /// </summary>
        /// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
        public bool Initialized
        {
            get { return initialized; }
            set { initialized = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initialize the specified inventory item data.
        /// </summary>
        /// <param name="inventoryItemData">Inventory item data.</param>
        public void Initialize(InventoryItemData inventoryItemData)
        {
            if (inventoryItemData != null &&
                Initialized == false)
            {
                InventoryItemData = inventoryItemData;

                ItemImage.sprite = inventoryItemData.ItemSprite;

                Initialized = true;

                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Available finished state.
        /// </summary>
        public void AvailableFinishState()
        {
            transform.localPosition = FinishPosition;
            transform.localEulerAngles = FinishRotation;
        }

        /// <summary>
        /// Starts receipt object.
        /// </summary>
        public void RequestForReceipt()
        {
            AudioController.Instance.PlaySound(AudioKey.ItemFind);
            Animator.Play("Get");
        }

        /// <summary>
        /// Confirm Receipt object.
        /// </summary>
        public void ConfirmReceipt()
        {
            ProfilesController.Instance.CurrentProfile.GetWorldData(ProfilesController.Instance.CurrentProfile.CurrentWorld).ItemsFoundCount++;
            ProfilesController.Instance.CurrentProfile.SetItemStateWithId(InventoryItemData.Id, true);

            GameplayController.Instance.CheckWorldObjectives();
        }
        #endregion
    }

}
