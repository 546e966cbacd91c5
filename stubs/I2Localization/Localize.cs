// Stand-in for I2 Localization (I2.Loc): terms are read from a plain data file (Key<TAB>English lines) that ships
// with the game's scripts; Localize puts its term's text into the Text beside it.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> s_Terms;
        static string s_SourcePath = Path.Combine(AppContext.BaseDirectory, "I2Languages.csv");

        /// <summary>
        /// The term's text, or null for an unknown term.
        /// </summary>
        public static string GetTranslation(string Term)
        {
            if (s_Terms == null)
                s_Terms = Load(s_SourcePath);
            string text;
            return Term != null && s_Terms.TryGetValue(Term, out text) ? text : null;
        }

        static Dictionary<string, string> Load(string path)
        {
            Dictionary<string, string> terms = new Dictionary<string, string>();
            string[] lines = File.ReadAllLines(path);
            for (int i = 1; i < lines.Length; i++)
            {
                int tab = lines[i].IndexOf('\t');
                if (tab > 0)
                    terms[lines[i].Substring(0, tab)] = lines[i].Substring(tab + 1);
            }
            return terms;
        }
    }

    public class Localize : MonoBehaviour
    {
        [SerializeField]
        string mTerm = "";

        public string Term
        {
            get { return mTerm; }
            set
            {
                mTerm = value;
                OnLocalize();
            }
        }

        void OnEnable()
        {
            OnLocalize();
        }

        /// <summary>
        /// An unknown term leaves the text as it is.
        /// </summary>
        public void OnLocalize()
        {
            string text = LocalizationManager.GetTranslation(mTerm);
            Text target = GetComponent<Text>();
            if (text != null && target != null)
                target.text = text;
        }
    }
}
