/*
 * Serializable data for one step of a tutorial dialog: background sprite and color, an animation,
 * the text key, the click lock and auto-click times, and whether a skip button is offered.
 * DialogPage passes these objects to DialogsController to show them.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class DialogStep
    {
        [Space][SerializeField] private Sprite stepBackgroundSprite = null;
        [SerializeField] private Color stepColor;
        [Space][SerializeField] private DialogAnimations animation;
        [Space][SerializeField] private string textKey;
        /// <summary>
        /// Both click times are plain ints with no unit fixed here.
        /// </summary>
        [Space][SerializeField] private int lockClickTime = 0;
        [SerializeField] private int autoClickTime;
        [Space][SerializeField] private bool availableSkipButton = false;

        public Sprite StepBackgroundSprite
        {
            get { return stepBackgroundSprite; }
            set { stepBackgroundSprite = value; }
        }
        public Color StepColor
        {
            get { return stepColor; }
            set { stepColor = value; }
        }
        public DialogAnimations Animation
        {
            get { return animation; }
            set { animation = value; }
        }
        public string TextKey
        {
            get { return textKey; }
            set { textKey = value; }
        }
        public int LockClickTime
        {
            get { return lockClickTime; }
            set { lockClickTime = value; }
        }
        public int AutoClickTime
        {
            get { return autoClickTime; }
            set { autoClickTime = value; }
        }
        public bool AvailableSkipButton
        {
            get { return availableSkipButton; }
            set { availableSkipButton = value;}
        }

        /// <summary>
        /// Sets five of the seven fields. The background sprite stays null and the color stays the
        /// default Color, with all components 0, until they are set through the properties.
        /// </summary>
        public DialogStep(DialogAnimations animation, string textKey, int lockClickTime, int autoClickTime, bool availableSkipButton)
        {
            Animation = animation;
            TextKey = textKey;
            LockClickTime = lockClickTime;
            AutoClickTime = autoClickTime;
            AvailableSkipButton = availableSkipButton;
        }
    }
}
