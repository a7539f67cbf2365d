/*
 * Plays a comic one frame at a time inside a window. On start it shows the saved frame and records
 * in the current profile that the comic with this Index has been shown. Each NextFrame call shows
 * the next frame with its localized caption. Stepping past the last frame raises the controller's
 * end event and destroys MainWindow.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    public class Comics : Window
    {
        [SerializeField] private int index = 0;
        [SerializeField] private GameObject mainWindow = null;
        [SerializeField] private List<GameObject> frames;
        [SerializeField] private TextMeshProUGUI comicsText = null;
        [SerializeField] private int currentFrame;

        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        public GameObject MainWindow
        {
            get { return mainWindow; }
            set { mainWindow = value; }
        }
        public List<GameObject> Frames
        {
            get { return frames; }
            set { frames = value; }
        }
        public TextMeshProUGUI ComicsText
        {
            get { return comicsText; }
            set { comicsText = value; }
        }
        public int CurrentFrame
        {
            get { return currentFrame; }
            set { currentFrame = value; }
        }

        private void Start()
        {
            EnableFrame(CurrentFrame);
            ProfilesController.Instance.CurrentProfile.SetComicsShowedStateWithId(Index, true);
        }

        /// <summary>
        /// Frames already shown are not hidden, so earlier frames stay active under the new one.
        /// With three frames, the third call moves CurrentFrame to 3 and closes.
        /// </summary>
        public void NextFrame()
        {
            CurrentFrame++;
            if (CurrentFrame < Frames.Count)
            {
                EnableFrame(CurrentFrame);
            }
            else
            {
                Close();
            }
        }

        public void Close()
        {
            ComicsController.Instance.EndComicsEvent.Invoke();
            Destroy(MainWindow);
        }

        private void EnableFrame(int value)
        {
            Frames[value].SetActive(true);
            // Caption keys number steps from one, so Index 2 and frame 0 give comics_2_step_1_txt.
            ComicsText.text = Localizator.GetText("comics_" + Index + "_step_" + (value + 1) + "_txt");
        }
    }
}
