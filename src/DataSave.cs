/*
 * Persists level unlocks and settings in PlayerPrefs through static properties; each getter first
 * writes a default when its key is missing, and each setter saves at once.
 */
using UnityEngine;

public class DataSave{
    private static bool[] _levels;
    public static bool[] levels
    {
        get
        {
            // The default unlocks only the first of twelve level sets; the getter needs the stored
            // string to hold at least twelve characters.
            if (!PlayerPrefs.HasKey("Levels"))
                levels = new bool[] { true, false, false, false, false, false, false,false,false,false,false,false};
            bool[] result = new bool[12];
            string text = PlayerPrefs.GetString("Levels");
            for (int i = 0; i < result.Length; i++)
                result[i] = text[i] == 'u';
            return result;
        }
        set
        {
            char[] text = new char[12];
            for (int i = 0; i < text.Length; i++)
            {
                if (value[i])
                    text[i] = 'u';
                else
                    text[i] = 'l';
            }

            PlayerPrefs.SetString("Levels", new string(text));
            PlayerPrefs.Save();
        }
    }
    public static bool sound
    {
        get
        {
            if (!PlayerPrefs.HasKey("Sound"))
                sound = true;
            return PlayerPrefs.GetInt("Sound") == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("Sound", 1);
            else
                PlayerPrefs.SetInt("Sound", 0);
            PlayerPrefs.Save();
        }
    }
    public static int best
    {
        get
        {
            if (!PlayerPrefs.HasKey("Best"))
                best = 0;
            // On first read, 0 is stored as the best score.
            return PlayerPrefs.GetInt("Best");
        }
        set
        {
            PlayerPrefs.SetInt("Best", value);
            PlayerPrefs.Save();
        }
    }
    public static bool Ads
    {
        get
        {
            // A stored 1 means ads still show, and a new install defaults to showing ads.
            if (!PlayerPrefs.HasKey("AdsNo"))
                Ads = true;
            return PlayerPrefs.GetInt("AdsNo") == 1;
        }
        set
        {
            if (value)
                PlayerPrefs.SetInt("AdsNo", 1);
            else
            {
                // Turning ads off also disables the third UIManager action button, so
                // UIManager.ui_mgr must already exist.
                UIManager.ui_mgr.actions[2].interactable = false;
                PlayerPrefs.SetInt("AdsNo", 0);
            }
            PlayerPrefs.Save();
        }
    }
}
