/*
 * A dialog controller that opens pages by their Id instead of their position. On the Map scene it
 * records each opened page in the current profile and saves the profiles.
 */
using System.Collections.Generic;

namespace Solitaire
{
    public class TutorialController : DialogsController
    {
        public static new TutorialController Instance => (TutorialController)DialogsController.Instance;
        public List<DialogPage> Pages => DialogPages;

        public new void EnablePage(int id)
        {
            // An unknown id gives -1, so nothing opens and nothing is saved.
            int index = DialogPages.FindIndex(page => page.Id == id);

            if (index >= 0)
            {
                base.EnablePage(index);

                if (ScenesController.GetActiveSceneName() == Scenes.Map)
                {
                    // An id that is already recorded is added again.
                    ProfilesController.Instance.CurrentProfile.TutorialPagesOnMapStates.Add(new AchievedObject(id, true));
                    ProfilesController.Instance.SaveProfilesData();
                }
            }
        }
    }
}
