/*
 * Runs in the editor as well as in play mode and reads the level XML files for five worlds of
 * forty levels each. It logs every world and level whose deserialized GameplayLevel has a nonzero
 * TutorialPageInLevel.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using Solitaire;

[ExecuteInEditMode]
public class WorkshopController : MonoBehaviour
{
    private void Start()
    {
        for (int i = 0; i < 5; i++)
        {
            for (int x = 0; x < 40; x++)
            {
                // Folder and file numbers start at one, for example World 1/Level 1.xml. A missing
                // file throws and ends the scan.
                using (FileStream fs = new FileStream(Application.dataPath + "/Resources/Levels/World " + (i + 1) + "/Level " + (x + 1) + ".xml", FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(GameplayLevel));
                    GameplayLevel config = (GameplayLevel)xmlSerializer.Deserialize(fs);
                    if (config.TutorialPageInLevel != 0)
                    {
                        Debug.Log("World " + (i + 1) + " Level " + (x + 1));
                    }
                }
            }
        }
    }
}
