using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using TMPro;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// The main class to work with localization
    /// </summary>
    [Serializable]
    public class LocalizationModule : MonoBehaviour
    {
        [SerializeField] private string key;
        [SerializeField] private TMP_Text localizableText;
        [SerializeField] private bool toLower;

        public string Key { get => key; set => key = value; }
        public TMP_Text LocalizableText { get => localizableText; set => localizableText = value; }
        public bool ToLower { get => toLower; set => toLower = value; }

        void Start()
        {
            LocalizeText();
        }

        //Setting localized text to the text component
        public void LocalizeText()
        {
            string text = Localizator.GetText(Key);

            if (ToLower)
                text = text.ToLower();

            if (LocalizableText != null)
                LocalizableText.SetText(text);
        }
    }

    /// <summary>
    /// Small class for simple logic with loaded localization dictionary (key - value)
    /// </summary>
    public class Localizator
    {
        private static Dictionary<string, string> text = new Dictionary<string, string>();

        public static Dictionary<string, string> Text { get => text; set => text = value; }

        /// <summary>
        /// Load all dictionary system for currently selected language in game settings
        /// Also setting name of window for pc version
        /// </summary>
        public static void Initialize()
        {
            Text = new Dictionary<string, string>();
            XmlDocument document = new XmlDocument();

            try
            {
                document.Load(Application.dataPath + "/Resources/Localization/" + Game.Instance.Language + "/strings.xml");
            }
            catch
            {
                TextAsset textAsset = (TextAsset)Resources.Load("Localization/" + Game.Instance.Language + "/strings");
                document.LoadXml(textAsset.text);
            }

            XmlNodeList xmlNodes = document.GetElementsByTagName("Row");

            //Adding all pairs key - value to dictionary
            for (int i = 0; i < xmlNodes.Count; i++)
            {
                string key = xmlNodes[i].FirstChild.FirstChild.InnerText;

                if (!Text.ContainsKey(key) && key.Length >= 1)
                    Text.Add(key, xmlNodes[i].LastChild.FirstChild.InnerText);
            }

#if UNITY_STANDALONE_WIN
            //Setting name of window for pc version
            SetWindowText(FindWindow(null, Application.productName), GetText("windowname_pc"));
#endif

        }

#if UNITY_STANDALONE_WIN
        //Special methods from WinAPI system for changing name of current window
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        static extern bool SetWindowText(IntPtr hwnd, string lpString);
#endif

        /// <summary>
        /// Method to get current text by key from dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <returns>localized version of current text</returns>
        public static string GetText(string key)
        {
            if (Text.ContainsKey(key))
                return Text[key];

            return key;
        }

        /// <summary>
        /// Method to get current text by key from dictionary with support of regex for changing parts of text
        /// </summary>
        /// <param name="key"></param>
        /// <param name="symbol"></param>
        /// <param name="replace"></param>
        /// <returns>localized version of current text with regex changes</returns>
        public static string GetRegexText(string key, string symbol, string replace)
        {
            return (Regex.Replace(GetText(key), "(" + symbol + "\\.?)", replace));
        }
    }
}
