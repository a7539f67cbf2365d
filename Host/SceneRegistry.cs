using UnityEngine.SceneManagement;

namespace Solitaire.Host
{
    // The build settings' scene list: each scene name with the builder that does what its scene file did.
    public static class SceneRegistry
    {
        public static void RegisterAll()
        {
            SceneManager.RegisterScene("Boot", BootScene.Create);
            SceneManager.RegisterScene("Map", MapScene.Create);
            SceneManager.RegisterScene("Gameplay", GameplayScene.Build);
            SceneManager.RegisterScene("Workshop", WorkshopScene.Create);
        }
    }
}
